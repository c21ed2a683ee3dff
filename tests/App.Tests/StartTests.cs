using Xunit;

namespace App.Tests
{
    public class StartTests
    {
        [Fact]
        public void DeviceStarts()
        {
            Assert.Equal(0, Device.Program.Main(new string[0]));
        }
    }
}
