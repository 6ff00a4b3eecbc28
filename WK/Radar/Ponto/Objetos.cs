/*
 * Plain records with public fields that XmlSerializer writes to and reads from the company files.
 * RadarBaseDataService stores them, Biz filters them, and RadarWindows shows them. Their lists
 * start empty, never null. Apurações nest as calculation, then employee, then day, then situation,
 * then hours.
 */
using System;
using System.Collections.Generic;

namespace WK.Radar.Objetos
{
	public class Situacao
	{
		public ushort Id;
		public ushort Codigo;
		public string Descricao;
	}

	public enum TipoHoras
	{
		/// <summary>
		/// TipoHorasComboBox shows these texts and reads the attribute at index 0, so every value
		/// needs one.
		/// </summary>
		[EnumDescricao("(Nenhum)")]
		Nenhum,
		[EnumDescricao("Normais")]
		Normais,
		[EnumDescricao("Noturnas")]
		Noturnas
	}
}

namespace WK.Radar.Ponto.Objetos
{
	public enum TipoFolha
	{
		Mensal,
		Varias
	}

	public enum TipoFolhaGerada
	{
		Gerada
	}

	/// <summary>A payroll calculation, with its Ponto (time-clock) period.</summary>
	public class Calculo
	{
		/// <summary>
		/// Assigned by CalculoBiz.GravaSimplificado as the largest Id in the file plus one.
		/// </summary>
		public uint Id;
		public TipoFolha TipoFolha;
		public TipoFolhaGerada TipoFolhaGerada;
		public Competencia Competencia;
		public Competencia CompetenciaCalculo;
		/// <summary>
		/// CalculoBiz refuses a calculation whose Ponto period overlaps another's, with the bounds
		/// included.
		/// </summary>
		public DateTime InicioPonto;
		public DateTime FinalPonto;
		public DateTime InicioFolha;
		public DateTime FinalFolha;
		public DateTime Pagamento;
		/// <summary>Ids of the employees the calculation has apurações of.</summary>
		public List<uint> FuncionariosApuracao = new List<uint>();
	}

	public class CalculoFiltro
	{
		/// <summary>
		/// The accepted kinds; CalculoBiz.Busca needs it to be non-null.
		/// </summary>
		public TipoFolha[] TipoFolha;
		public TipoFolhaGerada TipoFolhaGerada;
	}

	/// <summary>The company's movement period (Mês Inicial to Mês Final).</summary>
	public class PeriodosEmpresarial
	{
		/// <summary>
		/// Both are DateTime.MinValue when periodos.xml does not exist.
		/// </summary>
		public DateTime DataInferiorMovimentacao;
		public DateTime DataSuperiorMovimentacao;
	}

	public class FuncionarioSimplificado
	{
		public uint Id;
	}

	public enum TipoMarcacao
	{
		Cartao,
		Adicional,
		Apurada
	}

	/// <summary>A clocking of an employee.</summary>
	public class Marcacao
	{
		public uint IdFuncionario;
		public DateTime Data;
		public TipoMarcacao Tipo;
		public ushort IdRep;
	}

	/// <summary>A time clock (REP).</summary>
	public class Rep
	{
		/// <summary>
		/// Id is assigned by RepBiz.Grava; Codigo is separate, and SugereNovoCodigo proposes it.
		/// </summary>
		public ushort Id;
		public ushort Codigo;
		public string Descricao;
		/// <summary>
		/// RepBiz.Busca matches on this value exactly.
		/// </summary>
		public ulong NumeroFabricacao;
	}

	public class RepFiltro
	{
		public ulong NumeroFabricacao;
	}

	public enum TipoProgramacao
	{
		Nenhum,
		Escala,
		Horario
	}

	/// <summary>The scale or schedule an employee follows in a period.</summary>
	public class Programacao
	{
		public uint IdFuncionario;
		public DateTime DataInicial;
		public DateTime DataFinal;
		public TipoProgramacao Tipo;
		public ushort IdEscala;
		public ushort IdHorario;
	}

	/// <summary>The apurações of a calculation, an employee each.</summary>
	public class FuncionariosApuradosList : List<FuncionarioApurado>
	{
		/// <summary>
		/// Not written to XML, since only the items are serialized; ApuracaoBiz.Le sets it after
		/// reading.
		/// </summary>
		public uint IdCalculo;

		public FuncionarioApurado GetFuncionarioApurado(uint idFuncionario)
		{
			// The first entry for the employee, or null.
			return Find(delegate(FuncionarioApurado f) { return f.IdFuncionario == idFuncionario; });
		}
	}

	public class FuncionarioApurado
	{
		public uint IdFuncionario;
		public List<DiaApurado> DiasApurados = new List<DiaApurado>();
	}

	public class DiaApurado
	{
		public DateTime Data;
		public List<SituacaoApurada> SituacoesApuradas = new List<SituacaoApurada>();
	}

	public class SituacaoApurada
	{
		public ushort IdSituacao;
		public HorasApuradas Horas = new HorasApuradas();
	}

	public class HorasApuradas
	{
		/// <summary>
		/// Hora values are stored as their count of seconds.
		/// </summary>
		public Hora HorasDiurnas;
		public Hora HorasNoturnasAjustadas;
	}
}
