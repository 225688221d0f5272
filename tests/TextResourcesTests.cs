using Xunit;

namespace Tests
{
    public class TextResourcesTests
    {
        // Read as sybezo's CloseButton reads its label: the class's ResourceManager must find the
        // embedded resource it names (else MissingManifestResourceException) holding the key (else null).
        [Fact]
        public void AResourceClassReadsItsStringIdFromTheEmbeddedResource()
        {
            Assert.Equal("COM_SID_CLOSE", com.quavilor.tv.sybezo.Text.Resources.COM_SID_CLOSE);
        }
    }
}
