using System;
using System.Collections.Generic;

namespace PNConv1
{
	/// <summary>
	/// Evento ponto: a kind of hours the time clock counts, with the payroll events (eventos
	/// folha) it feeds, directly or through tables.
	/// </summary>
	public class EventoPonto
	{
		private List<ushort> idsEventosFolha = new List<ushort>();
		private List<EventoFolhaTabela> eventosFolhaTabela = new List<EventoFolhaTabela>();

		public EventoPonto()
		{
		}

		public EventoPonto(EventoPonto origem)
		{
			Id = origem.Id;
			IdPadrao = origem.IdPadrao;
			Codigo = origem.Codigo;
			Descricao = origem.Descricao;
			IdSituacaoAfastamento = origem.IdSituacaoAfastamento;
			TipoInfluenciaBancoHoras = origem.TipoInfluenciaBancoHoras;
			Tipo = origem.Tipo;
			PercentualACJEF = origem.PercentualACJEF;
			PerdeDSR = origem.PerdeDSR;
			GeraOcorrencia = origem.GeraOcorrencia;
			PercentualNormal = origem.PercentualNormal;
			PercentualDSR = origem.PercentualDSR;
			PercentualCompensado = origem.PercentualCompensado;
			PercentualFeriado = origem.PercentualFeriado;
			PercentualDiaNulo = origem.PercentualDiaNulo;
			idsEventosFolha.AddRange(origem.idsEventosFolha);
			eventosFolhaTabela.AddRange(origem.eventosFolhaTabela);
		}

		public ushort Id { get; set; }
		/// <summary>Id of the system event this one was copied from.</summary>
		public ushort IdPadrao { get; set; }
		public ushort Codigo { get; set; }
		public string Descricao { get; set; }
		public ushort IdSituacaoAfastamento { get; set; }
		public TipoInfluenciaBancoHoras TipoInfluenciaBancoHoras { get; set; }
		public TipoEventoPonto Tipo { get; set; }
		public decimal PercentualACJEF { get; set; }
		public bool PerdeDSR { get; set; }
		public bool GeraOcorrencia { get; set; }
		public decimal PercentualNormal { get; set; }
		public decimal PercentualDSR { get; set; }
		public decimal PercentualCompensado { get; set; }
		public decimal PercentualFeriado { get; set; }
		public decimal PercentualDiaNulo { get; set; }

		public void AdicionaIdEventoFolha(ushort idEventoFolha)
		{
			idsEventosFolha.Add(idEventoFolha);
		}

		/// <summary>The payroll events' ids; null when none.</summary>
		public ushort[] BuscaIdsEventosFolha()
		{
			return idsEventosFolha.Count == 0 ? null : idsEventosFolha.ToArray();
		}

		public void AdicionaEventoFolhaTabela(EventoFolhaTabela eventoFolhaTabela)
		{
			eventosFolhaTabela.Add(eventoFolhaTabela);
		}

		public EventoFolhaTabela[] GetEventosFolhaTabela()
		{
			return eventosFolhaTabela.ToArray();
		}

		/// <summary>The payroll events the event feeds through a table.</summary>
		public class EventoFolhaTabela
		{
			private List<ushort> idsEventosFolha = new List<ushort>();

			public ushort Id { get; set; }
			public ushort IdTabela { get; set; }

			public void AdicionaIdEventoFolha(ushort idEventoFolha)
			{
				idsEventosFolha.Add(idEventoFolha);
			}

			/// <summary>The payroll events' ids; null when none.</summary>
			public ushort[] BuscaIdsEventosFolha()
			{
				return idsEventosFolha.Count == 0 ? null : idsEventosFolha.ToArray();
			}
		}
	}
}
