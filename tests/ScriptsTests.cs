using System;
using DAL;
using Xunit;

namespace pluginv3.Tests
{
    [Collection("banco")]
    public class ScriptsTests
    {
        [Fact]
        public void TabelasEColunasDoPlugin()
        {
            Assert.Equal(new string[0], Ambiente.Erros.FindAll(t => !t.StartsWith("Foram adicionados")).ToArray());
        }
    }
}
