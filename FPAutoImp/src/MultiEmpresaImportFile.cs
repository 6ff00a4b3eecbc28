using System.Collections.Generic;
using System.IO;
using System.Text;

namespace FPAutoImp {
    class MultiEmpresaImportFile {
        string[] lines;

        public MultiEmpresaImportFile(string file) {
            lines = File.ReadAllLines(file, Encoding.Default);
        }

        public string GeraArquivoEmpresaIndividual(string empresaOrigem) {
            List<string> linesEmpresa = new List<string>();
            int idx, tamanhoCodigo;
            foreach (string item in lines) {
                idx = item.IndexOf(';');
                if (idx >= 2) {
                    // Assumes each line opens with a quote, so tamanhoCodigo is the length of the
                    // quoted company code; for "01";x the closing quote is at 3, giving 2.
                    tamanhoCodigo = item.IndexOf('"', 1) -1;
                    // The length test stops a shorter code matching as a prefix of a longer one.
                    if (tamanhoCodigo == empresaOrigem.Length && string.Compare(item, 1, empresaOrigem, 0, tamanhoCodigo) == 0){
                        linesEmpresa.Add(item.Substring(idx + 1));
                    }
                }
            }
            if (linesEmpresa.Count == 0) {
                return null;
            }
            // A fixed file name means each call overwrites the previous output.
            string arqTemp = Path.Combine(Path.GetTempPath(), "FPAutoImp.txt");
            File.WriteAllLines(arqTemp, linesEmpresa.ToArray(), Encoding.Default);
            return arqTemp;
        }
    }
}
