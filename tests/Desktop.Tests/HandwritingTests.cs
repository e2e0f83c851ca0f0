using com.prilatro.gardetix.engine;
using com.Quabenor.Desktop.Plugins.DesktopPlugins;
using Xunit;

namespace Desktop.Tests
{
    public class HandwritingTests
    {
        [Fact]
        public void EngineRefusesTheProgramsCertificate()
        {
            Assert.Throws<InvalidCertificateException>(() => Engine.Create(4u, 2u, PrilaTroCertificate.Bytes));
        }
    }
}
