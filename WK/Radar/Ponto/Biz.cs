/*
 * Business classes over one company's XML files. Each call first throws WKBizException when no
 * company is set. It then reads a whole file through RadarBaseDataService.Le, where a missing file
 * yields an empty object. Lookups are filtered in memory, and changes rewrite the whole file with
 * Grava. New Ids are one more than the largest in the file. ApuracaoBiz keeps one file per
 * calculation and also rewrites calculos.xml, so it depends on CalculoBiz's file name.
 */
using System;
using System.Collections.Generic;
using WK.Radar.Biz;
using WK.Radar.Data;
using WK.Radar.Objetos;
using WK.Radar.Ponto.Objetos;

namespace WK.Radar.Biz
{
	/// <summary>The company's situations (situacoes.xml).</summary>
	public class SituacaoBiz : BaseBiz
	{
		/// <summary>
		/// Binds to the company open in RadarInstance at construction time.
		/// </summary>
		public SituacaoBiz() {}

		public SituacaoBiz(AbreEmpresaResult abreEmpresa) : base(abreEmpresa) {}

		public Situacao[] Busca()
		{
			VerificaTemEmpresaAberta();
			// The file is read again on every call; with no file the result is an empty array.
			return RadarBaseDataService.Le<List<Situacao>>(Empresa, "situacoes.xml").ToArray();
		}

		public Situacao Le(ushort id)
		{
			// Le matches by Id and Existe by Codigo; both return null when nothing matches.
			return Array.Find(Busca(), delegate(Situacao s) { return s.Id == id; });
		}

		public Situacao Existe(ushort codigo)
		{
			return Array.Find(Busca(), delegate(Situacao s) { return s.Codigo == codigo; });
		}
	}
}

namespace WK.Radar.Ponto.Biz
{
	/// <summary>The time clocks (reps.xml).</summary>
	public class RepBiz : BaseBiz
	{
		private const string Arquivo = "reps.xml";

		public Rep[] Busca(RepFiltro filtro)
		{
			VerificaTemEmpresaAberta();
			// Only exact matches on NumeroFabricacao count; none gives an empty array.
			return RadarBaseDataService.Le<List<Rep>>(Empresa, Arquivo).FindAll(
				delegate(Rep r) { return r.NumeroFabricacao == filtro.NumeroFabricacao; }).ToArray();
		}

		public ushort SugereNovoCodigo()
		{
			VerificaTemEmpresaAberta();
			// With no reps the suggestion is 1; codes 3 and 7 give 8.
			ushort codigo = 0;
			foreach (Rep rep in RadarBaseDataService.Le<List<Rep>>(Empresa, Arquivo))
				codigo = Math.Max(codigo, rep.Codigo);
			return (ushort)(codigo + 1);
		}

		/// <summary>A new rep (Id 0) gets the next free Id.</summary>
		public void Grava(ref Rep rep)
		{
			VerificaTemEmpresaAberta();
			List<Rep> reps = RadarBaseDataService.Le<List<Rep>>(Empresa, Arquivo);
			// Copied to a local because an anonymous method cannot capture a ref parameter.
			ushort id = rep.Id;
			int indice = reps.FindIndex(delegate(Rep r) { return r.Id == id; });
			// A rep whose Id is already in the file replaces that entry in place.
			if (indice >= 0)
				reps[indice] = rep;
			else
			{
				// Any Id not found, 0 included, is renumbered: Ids 1, 2 and 5 give 6.
				ushort maior = 0;
				foreach (Rep r in reps)
					maior = Math.Max(maior, r.Id);
				// Set through the ref parameter so the caller sees the Id that was assigned.
				rep.Id = (ushort)(maior + 1);
				reps.Add(rep);
			}
			RadarBaseDataService.Grava(Empresa, Arquivo, reps);
		}
	}

	/// <summary>The clockings (marcacoes.xml).</summary>
	public class MarcacaoBiz : BaseBiz
	{
		public void Adiciona(Marcacao[] marcacoes)
		{
			VerificaTemEmpresaAberta();
			List<Marcacao> todas = RadarBaseDataService.Le<List<Marcacao>>(Empresa, "marcacoes.xml");
			// Appended as given, with no check for clockings already in the file.
			todas.AddRange(marcacoes);
			RadarBaseDataService.Grava(Empresa, "marcacoes.xml", todas);
		}
	}

	/// <summary>The scales and schedules the employees follow (programacoes.xml).</summary>
	public class ProgramacaoBiz : BaseBiz
	{
		public void Grava(ref Programacao programacao)
		{
			VerificaTemEmpresaAberta();
			List<Programacao> programacoes = RadarBaseDataService.Le<List<Programacao>>(Empresa, "programacoes.xml");
			// Always appends, so saving the same programação twice stores it twice.
			programacoes.Add(programacao);
			RadarBaseDataService.Grava(Empresa, "programacoes.xml", programacoes);
		}
	}

	/// <summary>The employees (funcionarios.xml).</summary>
	public class FuncionarioBiz : BaseBiz
	{
		public FuncionarioSimplificado LeSimplificado(uint id)
		{
			VerificaTemEmpresaAberta();
			// Null when no employee has the Id.
			return RadarBaseDataService.Le<List<FuncionarioSimplificado>>(Empresa, "funcionarios.xml").Find(
				delegate(FuncionarioSimplificado f) { return f.Id == id; });
		}
	}

	/// <summary>The calculations (calculos.xml) and the company's movement period (periodos.xml).</summary>
	public class CalculoBiz : BaseBiz
	{
		internal const string Arquivo = "calculos.xml";

		public PeriodosEmpresarial GetPeriodosEmpresarial()
		{
			VerificaTemEmpresaAberta();
			// A missing periodos.xml gives an object whose dates are DateTime.MinValue.
			return RadarBaseDataService.Le<PeriodosEmpresarial>(Empresa, "periodos.xml");
		}

		public Calculo[] Busca(CalculoFiltro filtro)
		{
			VerificaTemEmpresaAberta();
			return RadarBaseDataService.Le<List<Calculo>>(Empresa, Arquivo).FindAll(delegate(Calculo c)
			{
				// filtro.TipoFolha must not be null, or Array.IndexOf throws; a calculation
				// matches when its kind is in that array and its TipoFolhaGerada is equal.
				return Array.IndexOf(filtro.TipoFolha, c.TipoFolha) >= 0 && c.TipoFolhaGerada == filtro.TipoFolhaGerada;
			}).ToArray();
		}

		/// <summary>Adds the calculation under the next free Id, unless another one has Ponto days in its period.</summary>
		public void GravaSimplificado(ref Calculo calculo)
		{
			VerificaTemEmpresaAberta();
			List<Calculo> calculos = RadarBaseDataService.Le<List<Calculo>>(Empresa, Arquivo);
			uint id = 0;
			foreach (Calculo c in calculos)
			{
				// The bounds count as overlap: a period ending on the 31st clashes with one
				// starting that day. The throw happens before anything is written, so the file
				// stays unchanged.
				if (DateTimeHelper.TemInterseccaoPeriodo(c.InicioPonto, c.FinalPonto, calculo.InicioPonto, calculo.FinalPonto))
					throw new WKConsistenciaException("Já existe um cálculo no período ponto de " + calculo.InicioPonto.ToShortDateString());
				id = Math.Max(id, c.Id);
			}
			// Existing Ids 1 and 4 give 5; an empty file gives 1.
			calculo.Id = id + 1;
			calculos.Add(calculo);
			RadarBaseDataService.Grava(Empresa, Arquivo, calculos);
		}
	}

	/// <summary>The apurações of each calculation (apuracao{Id do cálculo}.xml).</summary>
	public class ApuracaoBiz : BaseBiz
	{
		/// <summary>The kinds of payroll whose calculations the Ponto apura.</summary>
		public static readonly TipoFolha[] TiposFolhaRadarPonto = { TipoFolha.Mensal, TipoFolha.Varias };

		/// <summary>The calculation's apurações, or null when it has none.</summary>
		public FuncionariosApuradosList Le(uint idCalculo)
		{
			VerificaTemEmpresaAberta();
			// XmlSerializer writes only a collection's items, so IdCalculo is not in the file and
			// is set here after reading.
			FuncionariosApuradosList lista = RadarBaseDataService.Le<FuncionariosApuradosList>(Empresa, Arquivo(idCalculo));
			lista.IdCalculo = idCalculo;
			// An empty or missing file gives null, so callers must check for it.
			return lista.Count == 0 ? null : lista;
		}

		/// <summary>Keeps the apurações and the calculation's employees; ocorrencias is not used here.</summary>
		public void Grava(Calculo calculo, FuncionariosApuradosList funcionariosApurados, OcorrenciaCollection ocorrencias)
		{
			VerificaTemEmpresaAberta();
			RadarBaseDataService.Grava(Empresa, Arquivo(calculo.Id), funcionariosApurados);
			List<Calculo> calculos = RadarBaseDataService.Le<List<Calculo>>(Empresa, CalculoBiz.Arquivo);
			// The calculation must already be in calculos.xml. Otherwise FindIndex gives -1 and
			// the indexer throws, after the apuração file has been written.
			calculos[calculos.FindIndex(delegate(Calculo c) { return c.Id == calculo.Id; })] = calculo;
			RadarBaseDataService.Grava(Empresa, CalculoBiz.Arquivo, calculos);
		}

		private static string Arquivo(uint idCalculo)
		{
			// Calculation 12 maps to "apuracao12.xml".
			return "apuracao" + idCalculo + ".xml";
		}
	}
}
