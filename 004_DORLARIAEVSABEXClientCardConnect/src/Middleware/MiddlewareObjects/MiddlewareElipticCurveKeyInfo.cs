/*
 * Extends the EC key data with an object id and an owning application. It builds an encoded public
 * key by putting a fixed byte prefix before the last 96 bytes of the EC point.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DORLARIA.EVSABEX.ClientCardConnector.Common.Enums;

namespace DORLARIA.EVSABEX.ClientCardConnector.Middleware.Middleware.MiddlewareObjects
{
    public class MiddlewareElipticCurveKeyInfo : ElipticCurve
    {
        public byte[] Id { get; set; }

        public ApplicationType TokenApplication { get; set; }

        public byte[] GetEcEncoded()
        {
            var toks = EcPoint;
            // Keeps at most the last 96 bytes: a 99-byte point keeps bytes 3 through 98, and a
            // shorter point is kept whole. EcPoint must be set, or Count throws.
            var toks2 = toks.Skip(Math.Max(0, toks.Count() - 96)).ToList();

            // The prefix is 24 bytes, so the result is 24 plus up to 96 bytes, for example 120
            // bytes from a 99-byte point.
            var fullKeyInfo = new List<byte> {
                0x30,
                0x76,
                0x30,
                0x10,
                0x06,
                0x07,
                0x2A,
                0x86,
                0x48,
                0xCE,
                0x3D,
                0x02,
                0x01,
                0x06,
                0x05,
                0x2B,
                0x81,
                0x04,
                0x00,
                0x22,
                0x03,
                0x62,
                0x00,
                0x04
            };

            fullKeyInfo.AddRange(toks2);
            return fullKeyInfo.ToArray();
        }
    }
}
