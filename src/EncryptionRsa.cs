using System;
using Org.BouncyCastle.Asn1.Nist;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.Security;

namespace demo
{
    /// <summary>
    /// CMS enveloped data for an RSA recipient.
    /// </summary>
    public static class EncryptionRsa
    {
        /// <summary>
        /// Envelopes the bytes that data (base64) encodes for publicKey (base64 DER
        /// SubjectPublicKeyInfo of an RSA key); returns the ContentInfo as base64 DER.
        /// </summary>
        public static string CmsEncrypt(string data, string publicKey)
        {
            SubjectPublicKeyInfo keyInfo = SubjectPublicKeyInfo.GetInstance(Convert.FromBase64String(publicKey));
            CmsEnvelopedDataGenerator generator = new CmsEnvelopedDataGenerator();
            generator.AddKeyTransRecipient(PublicKeyFactory.CreateKey(keyInfo), KeyIdentifier(keyInfo));
            CmsEnvelopedData envelopedData = generator.Generate(
                new CmsProcessableByteArray(Convert.FromBase64String(data)), NistObjectIdentifiers.IdAes128Cbc);
            return Convert.ToBase64String(envelopedData.GetEncoded());
        }

        /// <summary>
        /// The recipient's subject key identifier: SHA-1 of the public key's bits (RFC 5280).
        /// </summary>
        public static byte[] KeyIdentifier(SubjectPublicKeyInfo AKeyInfo)
        {
            return DigestUtilities.CalculateDigest("SHA1", AKeyInfo.PublicKey.GetBytes());
        }
    }
}
