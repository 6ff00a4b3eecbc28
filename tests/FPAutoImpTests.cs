/*
 * Checks that GeraArquivoEmpresaIndividual writes a company's lines without their quoted code,
 * skips a longer code starting the same way, and returns null for a company with no lines.
 */
using System.IO;
using FPAutoImp;
using Xunit;

namespace Tests {
    public class FPAutoImpTests {
        [Fact]
        public void SeparaAsLinhasDaEmpresaSemConfundirCodigoMaisLongo() {
            string entrada = Path.GetTempFileName();
            File.WriteAllLines(entrada, new[] { "\"01\";A;1", "\"011\";B;2", "\"01\";C;3", "\"02\";D;4" });
            MultiEmpresaImportFile arquivo = new MultiEmpresaImportFile(entrada);

            string saida = arquivo.GeraArquivoEmpresaIndividual("01");

            Assert.Equal(new[] { "A;1", "C;3" }, File.ReadAllLines(saida));
            Assert.Null(arquivo.GeraArquivoEmpresaIndividual("03"));
        }
    }
}
