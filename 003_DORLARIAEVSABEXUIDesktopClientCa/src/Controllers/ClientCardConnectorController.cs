/*
 * Exposes the card operations under /api. Each POST action passes the JWT string from the request
 * body unchanged to IClientCardConnectorService and returns the resulting DTO as a 200 JSON
 * response with camelCase names. Two GET actions report the assembly version and a fixed health
 * flag. Exceptions thrown here go to ExceptionLogerFilterAttribute, and every request has already
 * passed ClientCardConnectorRequestHandler.
 */
using System.Net.Http;
using System.Reflection;
using System.Web.Http;
using DORLARIA.EVSABEX.ClientCardConnector.Common.Dto;
using DORLARIA.EVSABEX.ClientCardConnector.Service.Service;

namespace DORLARIA.EVSABEX.UI.Desktop.ClientCardConnector.Controllers
{
    [RoutePrefix("api")]
    public class ClientCardConnectorController : ApiController
    {
        private readonly IClientCardConnectorService _clientCardConnectorService;

        /// <summary>
        /// Autofac supplies the service, which is registered as a single instance, so every request
        /// uses the same service object.
        /// </summary>
        public ClientCardConnectorController(IClientCardConnectorService clientCardConnectorService)
        {
            _clientCardConnectorService = clientCardConnectorService;
        }

        /// <summary>
        /// A [FromBody] string means the body must be a JSON string literal, for example
        /// "\"abc.def.ghi\"", not a form field or an object.
        /// </summary>
        [HttpPost]
        [Route("writeCertificateOnCard")]
        public IHttpActionResult WriteCertificateOnCard([FromBody] string jwtToken)
        {
            WriteCertResponseDto responseDto = _clientCardConnectorService.WriteCertificateOnCard(jwtToken);
            return Ok(responseDto);
        }

        [HttpPost]
        [Route("getCertificateBySerialNumber")]
        public IHttpActionResult GetCertificateBySerialNumber([FromBody] string jwtToken)
        {
            CertificateResponseDto responseDto = _clientCardConnectorService.GetCertificateBySerialNumber(jwtToken);
            return Ok(responseDto);
        }
        
        [HttpPost]
        [Route("getClientCertificateInfo")]
        public IHttpActionResult GetClientCertificateInfo([FromBody] string jwtToken)
        {
            ClientCertificateInfoResponseDto responseDto = _clientCardConnectorService.GetCertificateInfo(jwtToken);
            return Ok(responseDto);
        }

        [HttpPost]
        [Route("signRemoteRenewalData")]
        public IHttpActionResult SignRemoteRenewalData([FromBody] string jwtToken)
        {
            SignRemoteRenewalResponseDto responseDto = _clientCardConnectorService.SignRemoteRenewalData(jwtToken);
            return Ok(responseDto);
        }

        [HttpGet]
        [Route("checkVersion")]
        public IHttpActionResult CheckVersion()
        {
            var assemblyInfo = Assembly.GetExecutingAssembly();
            var responseDto = assemblyInfo.GetName().Version;
            return Ok(responseDto.ToString());
        }

        [HttpGet]
        [Route("healthCheck")]
        public IHttpActionResult HealthCheck()
        {
            // Reaching this line only shows that the host is running and the origin check passed.
            return Ok(true);
        }
    }
}
