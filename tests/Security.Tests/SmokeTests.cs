using AsmLibrary;
using Xunit;

namespace Security.Tests
{
    public class SmokeTests
    {
        [Fact]
        public void Assembles6809()
        {
            var asm = new Asm09Lib();
            int rc = asm.Execute("T.ASM", new[] { " ORG $1000", "START LDA #$12", " BRA START", " END START" });
            Assert.Equal(0, rc);
            Assert.Equal(new byte[] { 0x86, 0x12, 0x20, 0xFC }, asm.Object);
        }
    }
}
