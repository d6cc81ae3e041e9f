/*
 * Serves GET /test with the current local time as JSON. The request handler lets /test paths skip
 * the origin check.
 */
using System.Net.Http;
using System.Web.Http;

namespace DORLARIA.EVSABEX.UI.Desktop.ClientCardConnector.Controllers
{
    [RoutePrefix("test")]
    public class TestController : ApiController
    {
        [HttpGet]
        [Route("")]
        public IHttpActionResult Test()
        {
            return Json(new { Date = System.DateTime.Now });
        }
    }
}
