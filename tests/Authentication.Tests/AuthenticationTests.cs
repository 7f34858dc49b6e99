/*
 * Checks that GenerateID returns the same non-empty ID on each call, that its encryption differs
 * from it, and that CertificationAuthority refuses that pair.
 */
using System.Text;
using SOLLEVO.Authentication;
using Xunit;

public class AuthenticationTests
{
    /// <summary>
    /// Encodes the text as ASCII followed by one zero byte.
    /// </summary>
    private static byte[] Bytes(string text) => Encoding.ASCII.GetBytes(text + "\0");

    [Fact]
    public void IdAndItsEncryptionComeBackAndCertificationIsRefused()
    {
        var id = Authentication.GenerateID();
        var encrypted = Authentication.Encrypt(Bytes(id));
        Assert.NotEmpty(id);
        Assert.Equal(id, Authentication.GenerateID());
        Assert.NotEmpty(encrypted);
        Assert.NotEqual(id, encrypted);
        Assert.False(Authentication.CertificationAuthority(Bytes(id), Bytes(encrypted)));
    }
}
