/*
 * Command-line tool that takes an import file and a company code and prints the text
 * GeraArquivoEmpresaIndividual returns for that company; the exit code is 0 on success, 1 when the
 * result is null and 2 on wrong arguments.
 */
using System;

namespace FPAutoImp {
    class Program {
        static int Main(string[] args) {
            if (args.Length != 2) {
                Console.WriteLine("Uso: FPAutoImp <arquivo de importação> <código da empresa>");
                return 2;
            }
            string arquivo = new MultiEmpresaImportFile(args[0]).GeraArquivoEmpresaIndividual(args[1]);
            if (arquivo == null) {
                Console.WriteLine("A empresa {0} não tem linhas no arquivo {1}.", args[1], args[0]);
                return 1;
            }
            Console.WriteLine(arquivo);
            return 0;
        }
    }
}
