using System;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

namespace TELTATRO.CloudKit.Tests
{
    /// <summary>
    /// The key pair that binding and importing upload: an OpenSSH public key line and its PEM private key.
    /// </summary>
    public class RsaKeyProviderTests
    {
        [Fact]
        public void PublicKeyLineHoldsTypeExponentAndModulusInSshOrder()
        {
            var provider = new RsaKeyProvider("test" + Guid.NewGuid().ToString("N").Substring(0, 8));
            try
            {
                Assert.True(provider.GenerateKeys());

                var parts = provider.PublicKey.Split(' ');
                Assert.Equal("ssh-rsa", parts[0]);
                Assert.Equal($"{Environment.UserName}@{Environment.MachineName}", parts[2]);
                var blob = Convert.FromBase64String(parts[1]);
                var fields = Fields(blob).ToList();
                Assert.Equal("ssh-rsa", Encoding.ASCII.GetString(fields[0]));
                Assert.Equal(new byte[] { 1, 0, 1 }, fields[1]);
                Assert.Equal(513, fields[2].Length);
                Assert.Equal(0, fields[2][0]);
                Assert.StartsWith("-----BEGIN RSA PRIVATE KEY-----", File.ReadAllText(provider.PrivateKeyPath.ToFileSystemPath()));
            }
            finally
            {
                File.Delete(provider.PublicKeyPath.ToFileSystemPath());
                File.Delete(provider.PrivateKeyPath.ToFileSystemPath());
            }
        }

        private static System.Collections.Generic.IEnumerable<byte[]> Fields(byte[] blob)
        {
            for (var offset = 0; offset < blob.Length;)
            {
                var length = (blob[offset] << 24) | (blob[offset + 1] << 16) | (blob[offset + 2] << 8) | blob[offset + 3];
                yield return blob.Skip(offset + 4).Take(length).ToArray();
                offset += 4 + length;
            }
        }
    }
}
