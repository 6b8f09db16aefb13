using System;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Cms;
using Org.BouncyCastle.Asn1.GM;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Utilities;

namespace demo
{
    /// <summary>
    /// Digital envelope of the national ciphers (GM/T 0010): the content under SM4-CBC, its key
    /// under the recipient's SM2 public key.
    /// </summary>
    public static class EncryptionGM
    {
        private static readonly DerObjectIdentifier fsOidData = new DerObjectIdentifier("1.2.156.10197.6.1.4.2.1");
        private static readonly DerObjectIdentifier fsOidEnvelopedData = new DerObjectIdentifier("1.2.156.10197.6.1.4.2.3");

        /// <summary>
        /// Envelopes the bytes that data (base64) encodes for publicKey (base64 DER
        /// SubjectPublicKeyInfo of an SM2 key); returns the ContentInfo as base64 DER.
        /// </summary>
        public static string CmsEncrypt(string data, string publicKey)
        {
            byte[] content = Convert.FromBase64String(data);
            SubjectPublicKeyInfo keyInfo = SubjectPublicKeyInfo.GetInstance(Convert.FromBase64String(publicKey));
            SecureRandom random = new SecureRandom();
            byte[] sm4Key = SecureRandom.GetNextBytes(random, 16);
            byte[] iv = SecureRandom.GetNextBytes(random, 16);

            IBufferedCipher cipher = CipherUtilities.GetCipher("SM4/CBC/PKCS7Padding");
            cipher.Init(true, new ParametersWithIV(new KeyParameter(sm4Key), iv));
            byte[] encryptedContent = cipher.DoFinal(content);

            SM2Engine engine = new SM2Engine(SM2Engine.Mode.C1C3C2);
            engine.Init(true, new ParametersWithRandom(PublicKeyFactory.CreateKey(keyInfo), random));
            byte[] c = engine.ProcessBlock(sm4Key, 0, sm4Key.Length);
            // C1 (04 || x || y), C3 (SM3 hash) and C2 (ciphertext) as the SM2Cipher of GM/T 0009
            DerSequence sm2Cipher = new DerSequence(
                new DerInteger(new BigInteger(1, c, 1, 32)),
                new DerInteger(new BigInteger(1, c, 33, 32)),
                new DerOctetString(Arrays.CopyOfRange(c, 65, 97)),
                new DerOctetString(Arrays.CopyOfRange(c, 97, c.Length)));

            KeyTransRecipientInfo recipient = new KeyTransRecipientInfo(
                new RecipientIdentifier(new SubjectKeyIdentifier(EncryptionRsa.KeyIdentifier(keyInfo))),
                new AlgorithmIdentifier(GMObjectIdentifiers.sm2encrypt),
                new DerOctetString(sm2Cipher));
            EncryptedContentInfo contentInfo = new EncryptedContentInfo(fsOidData,
                new AlgorithmIdentifier(GMObjectIdentifiers.sms4_cbc, new DerOctetString(iv)),
                new DerOctetString(encryptedContent));
            EnvelopedData envelopedData = new EnvelopedData(null, new DerSet(recipient), contentInfo, (Asn1Set)null);
            return Convert.ToBase64String(new ContentInfo(fsOidEnvelopedData, envelopedData).GetDerEncoded());
        }
    }
}
