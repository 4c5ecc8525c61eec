/*
 * Creates and reads an SSH key pair in the user's .ssh folder. GenerateKeys builds a 4096-bit RSA
 * pair with BouncyCastle and converts it to PEM text and to the OpenSSH public-key blob. It then
 * writes the private PEM and a one-line public key to files whose names include the optional
 * prefix. PublicKey reads the public file back and returns an empty string when the file is
 * absent.
 */
using System;
using TELTATRO.CommonInterfacesKit;
using TELTATRO.CompressionKit;
using TELTATRO.CoreKit;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.OpenSsl;
using System.IO;
using System.Text;

namespace TELTATRO.CloudKit
{
    public class RsaKeyProvider : ICloudRsaKeyProvider
    {
        /// <summary>
        /// Recomputed on every access from the user profile path.
        /// </summary>
        public IUrl SshPath => Url.UserProfilePath.AddFolder(".ssh");
        /// <summary>
        /// With no prefix the file is TorbeTra_rsa.pub; prefix "x" gives TorbeTra_x_rsa.pub,
        /// keeping several key pairs apart.
        /// </summary>
        public IUrl PublicKeyPath => string.IsNullOrEmpty(mPrefix) ? SshPath.AddFile("TorbeTra_rsa.pub") : SshPath.AddFile($"TorbeTra_{mPrefix}_rsa.pub");
        public IUrl PrivateKeyPath => string.IsNullOrEmpty(mPrefix) ? SshPath.AddFile("TorbeTra_rsa") : SshPath.AddFile($"TorbeTra_{mPrefix}_rsa");
        private string mPrefix;

        /// <summary>
        /// The file is read again on every access, so the result reflects the most recent
        /// GenerateKeys.
        /// </summary>
        public string PublicKey
        {
            get
            {
                if (PublicKeyPath.DoesFileExist())
                {
                    return FileSystem.Shared.TryReadStringFromDisk(PublicKeyPath);
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// A null or empty prefix selects the file names without a prefix.
        /// </summary>
        public RsaKeyProvider(string prefix = null)
        {
            mPrefix = prefix;
        }

        /// <summary>
        /// The StreamWriters overwrite any existing files at these paths. The return value only
        /// checks that both files exist afterwards, not what they contain.
        /// </summary>
        public bool GenerateKeys()
        {
            var pair = GenerateKeys(4096);
            var rsaKey = ToRSAKey(pair);
            // The folder is created first so that the StreamWriters below don't fail on a missing
            // .ssh directory.
            if (!SshPath.DoesDirectoryExist())
            {
                FileSystem.Shared.TryCreateDirectory(SshPath);
            }
            using (var streamWriter = new StreamWriter(PrivateKeyPath.ToFileSystemPath()))
            {
                streamWriter.Write(rsaKey.PrivatePEM);
            }
            // The public line is the key type, the base64 blob and a user@machine comment, which
            // is the OpenSSH public-key line layout.
            var publicKeyLine = $"ssh-rsa {rsaKey.PublicSSH} {Environment.UserName}@{Environment.MachineName}";
            using (var streamWriter = new StreamWriter(PublicKeyPath.ToFileSystemPath()))
            {
                streamWriter.Write(publicKeyLine);
            }
            return PrivateKeyPath.DoesFileExist() && PublicKeyPath.DoesFileExist();
        }

        /// <summary>
        /// Uses a fresh SecureRandom on every call; GenerateKeys passes 4096 bits.
        /// </summary>
        AsymmetricCipherKeyPair GenerateKeys(int keySizeInBits)
        {
            var gen = new RsaKeyPairGenerator();
            gen.Init(new KeyGenerationParameters(new Org.BouncyCastle.Security.SecureRandom(), keySizeInBits));
            return gen.GenerateKeyPair();
        }

        /// <summary>
        /// Encodes both halves as PEM, then reads the public PEM back to get the modulus and
        /// exponent for the SSH blob.
        /// </summary>
        RSAKey ToRSAKey(AsymmetricCipherKeyPair pair)
        {
            var rsaKey = new RSAKey();
            using (var sw = new StringWriter())
            {
                var pw = new PemWriter(sw);
                pw.WriteObject(pair.Private);
                // Flushing pushes the PemWriter's buffered output into the StringWriter before its
                // text is read.
                pw.Writer.Flush();
                rsaKey.PrivatePEM = sw.ToString();
            }
            using (var sw = new StringWriter())
            {
                var pw = new PemWriter(sw);
                pw.WriteObject(pair.Public);
                pw.Writer.Flush();
                rsaKey.PublicPEM = sw.ToString();
            }
            using (var r = new StringReader(rsaKey.PublicPEM))
            {
                var pr = new PemReader(r);
                var rsaKeyParams = (Org.BouncyCastle.Crypto.Parameters.RsaKeyParameters)pr.ReadObject();
                byte[] keyType = Encoding.Default.GetBytes("ssh-rsa");
                // BouncyCastle's ToByteArray gives signed big-endian bytes, keeping a leading zero
                // when the top bit is set, which is what the SSH mpint encoding expects.
                var modulus = rsaKeyParams.Modulus.ToByteArray();
                var exponent = rsaKeyParams.Exponent.ToByteArray();
                string base64;
                using (var stream = new MemoryStream())
                {
                    // Each field is written as a 4-byte big-endian length followed by its bytes,
                    // in the order type, exponent, modulus; for example, the 7-byte "ssh-rsa" is
                    // preceded by 00 00 00 07.
                    stream.Write(ToBytes(keyType.Length), 0, 4);
                    stream.Write(keyType, 0, keyType.Length);
                    stream.Write(ToBytes(exponent.Length), 0, 4);
                    stream.Write(exponent, 0, exponent.Length);
                    stream.Write(ToBytes(modulus.Length), 0, 4);
                    stream.Write(modulus, 0, modulus.Length);
                    stream.Flush();
                    base64 = Convert.ToBase64String(stream.ToArray());
                }
                // Also prints the public line to the console with a fixed comment, whereas the
                // file written by GenerateKeys uses user@machine instead.
                Console.WriteLine($"ssh-rsa {base64} generated-key");
                rsaKey.PublicSSH = base64;
            }
            return rsaKey;
        }

        /// <summary>
        /// For example, 7 comes out of BitConverter as 07 00 00 00 on a little-endian machine and
        /// is reversed to 00 00 00 07.
        /// </summary>
        byte[] ToBytes(int i)
        {
            var bytes = BitConverter.GetBytes(i);
            // we have to convert BigEndian for the ssh-rsa public key.
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(bytes);
            }
            return bytes;
        }

        /// <summary>
        /// Holds three text forms of the key; PublicSSH is only the base64 blob, without the type
        /// or the comment.
        /// </summary>
        public class RSAKey
        {
            public string PublicPEM { get; set; }
            public string PrivatePEM { get; set; }
            public string PublicSSH { get; set; }
        }
    }
}
