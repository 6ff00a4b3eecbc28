using System;
using System.Configuration;
using System.IO;
using WK.Windows.Forms;

namespace WK.Radar
{
	public enum Modulo
	{
		Ponto
	}

	/// <summary>What the running program works on: its module and the open company.</summary>
	public static class RadarInstance
	{
		public static Modulo Modulo { get; set; }
		/// <summary>Code of the open company; null while none is open.</summary>
		public static string EmpresaAtual { get; set; }

		internal static AbreEmpresaResult AbreEmpresaAtual()
		{
			return EmpresaAtual == null ? null : new AbreEmpresaResult(EmpresaAtual);
		}
	}

	/// <summary>
	/// The installation's folders, under the folder that the setting DiretorioInstalacao names
	/// (the program's App.config): a folder a module, and in it a folder a company.
	/// </summary>
	public static class RadarInstalacao
	{
		private static string diretorio;

		public static string Diretorio
		{
			get { return diretorio ?? ConfigurationManager.AppSettings["DiretorioInstalacao"]; }
			set { diretorio = value; }
		}

		public static string GetDiretorioModulo(Modulo modulo)
		{
			return Path.Combine(Path.GetFullPath(Diretorio), modulo.ToString()) + Path.DirectorySeparatorChar;
		}

		public static string GetDiretorioDados(Modulo modulo, string empresa)
		{
			return GetDiretorioModulo(modulo) + empresa + Path.DirectorySeparatorChar;
		}
	}

	/// <summary>A company that was opened.</summary>
	public class AbreEmpresaResult
	{
		public AbreEmpresaResult(string empresa)
		{
			Empresa = empresa;
		}

		public string Empresa { get; private set; }
	}

	public class RadarDataForm : DataForm
	{
	}
}

namespace WK.Radar.Biz
{
	public class BaseBiz
	{
		/// <summary>Works on the open company.</summary>
		public BaseBiz() : this(RadarInstance.AbreEmpresaAtual())
		{
		}

		public BaseBiz(AbreEmpresaResult abreEmpresa)
		{
			Empresa = abreEmpresa;
		}

		public AbreEmpresaResult Empresa { get; set; }

		protected void VerificaTemEmpresaAberta()
		{
			if (Empresa == null)
				throw new WKBizException("Nenhuma empresa aberta");
		}
	}
}

namespace WK.Radar.Data
{
	/// <summary>
	/// Base of the data services: keeps a company's data of the running module as XML files
	/// in its data folder, one object (a list, say) a file.
	/// </summary>
	public class RadarBaseDataService
	{
		public static T Le<T>(AbreEmpresaResult empresa, string arquivo) where T : new()
		{
			string caminho = Caminho(empresa, arquivo);
			if (!File.Exists(caminho))
				return new T();
			using (Stream stream = File.OpenRead(caminho))
				return (T)new System.Xml.Serialization.XmlSerializer(typeof(T)).Deserialize(stream);
		}

		public static void Grava<T>(AbreEmpresaResult empresa, string arquivo, T dados)
		{
			string caminho = Caminho(empresa, arquivo);
			Directory.CreateDirectory(Path.GetDirectoryName(caminho));
			using (Stream stream = File.Create(caminho))
				new System.Xml.Serialization.XmlSerializer(typeof(T)).Serialize(stream, dados);
		}

		private static string Caminho(AbreEmpresaResult empresa, string arquivo)
		{
			return RadarInstalacao.GetDiretorioDados(RadarInstance.Modulo, empresa.Empresa) + arquivo;
		}
	}
}
