namespace KNmCalsalorBD.Tests {
    using System.Runtime.InteropServices;
    using Xunit;
    
    
    public class KNmCalsalorTests {
        
        [Fact]
        public void LlamadaAntesDeSetAppserverFallaConCOMException() {
            KNmCalsalor cliente = new KNmCalsalor();
            object salida;
            Assert.Throws<COMException>(() => cliente.Generic(new object[] { "a" }, out salida));
        }
    }
}
