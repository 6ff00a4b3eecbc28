using System;
using System.Collections.Generic;

namespace WK.Radar.Objetos
{
	/// <summary>
	/// A shift of a work schedule, with the tolerances before and after its start and its end.
	/// </summary>
	[Serializable]
	public class TurnoHorario : ICloneable
	{
		private static readonly Hora UmDia = new Hora(24, 0, 0);

		public Hora HoraInicio { get; set; }
		public Hora AntesInicio { get; set; }
		public Hora AposInicio { get; set; }
		public Hora HoraFim { get; set; }
		public Hora AntesFim { get; set; }
		public Hora AposFim { get; set; }

		// Clock times of the day, as the fields and the grid show them
		public Hora HoraInicioFormatado { get { return Formata(HoraInicio); } }
		public Hora AntesInicioFormatado { get { return Formata(AntesInicio); } }
		public Hora AposInicioFormatado { get { return Formata(AposInicio); } }
		public Hora HoraFimFormatado { get { return Formata(HoraFim); } }
		public Hora AntesFimFormatado { get { return Formata(AntesFim); } }
		public Hora AposFimFormatado { get { return Formata(AposFim); } }

		public bool IsAntesInicioValido { get { return AntesInicio <= HoraInicio; } }
		public bool IsAposInicioValido { get { return AposInicio >= HoraInicio; } }
		public bool IsAntesFimValido { get { return AntesFim <= HoraFim; } }
		public bool IsAposFimValido { get { return AposFim >= HoraFim; } }

		/// <summary>Length of the shift; Hora.MinValue when it has none.</summary>
		public Hora TotalHoras
		{
			get { return HoraFim > HoraInicio ? HoraFim - HoraInicio : Hora.MinValue; }
		}

		/// <summary>
		/// A shift that ends before it starts ends on the next day: its end, and the end's
		/// tolerances that fall before the start, move a day on.
		/// </summary>
		public void AjustaTurnoHorario()
		{
			if (HoraFim >= HoraInicio)
				return;
			HoraFim += UmDia;
			if (AntesFim < HoraInicio)
				AntesFim += UmDia;
			if (AposFim < HoraInicio)
				AposFim += UmDia;
		}

		/// <summary>Whether a clock time falls inside this shift, on its day or the next.</summary>
		internal bool Contem(Hora hora)
		{
			return (hora > HoraInicio && hora < HoraFim) || (hora + UmDia > HoraInicio && hora + UmDia < HoraFim);
		}

		private static Hora Formata(Hora hora)
		{
			return new Hora(0, 0, hora.TotalSegundos % UmDia.TotalSegundos);
		}

		public object Clone()
		{
			return MemberwiseClone();
		}
	}

	/// <summary>
	/// A work schedule: its shifts.
	/// </summary>
	[Serializable]
	public class Horario
	{
		private List<TurnoHorario> turnos = new List<TurnoHorario>();

		public Horario()
		{
		}

		public Horario(Horario origem)
		{
			AdicionaTurnoHorario(origem.GetTurnosHorario());
		}

		public TurnoHorario[] GetTurnosHorario()
		{
			return turnos.ToArray();
		}

		/// <summary>Replaces the shift at index, or adds it when index is no shift's.</summary>
		public void AdicionaTurnoHorario(int index, TurnoHorario turno)
		{
			if (index >= 0 && index < turnos.Count)
				turnos[index] = turno;
			else
				turnos.Add(turno);
		}

		/// <summary>Adds copies of the shifts.</summary>
		public void AdicionaTurnoHorario(TurnoHorario[] turnosHorario)
		{
			foreach (TurnoHorario turno in turnosHorario)
				turnos.Add((TurnoHorario)turno.Clone());
		}

		public void RemoveTurnoHorario(int index)
		{
			turnos.RemoveAt(index);
		}

		public void LimpaTurnosHorario()
		{
			turnos.Clear();
		}

		/// <summary>False when the tolerance falls inside another shift than the one at index.</summary>
		public bool IsAntesInicioPeriodoValido(Hora hora, int index)
		{
			return !EmOutroTurno(hora, index);
		}

		/// <summary>False when the tolerance falls inside another shift than the one at index.</summary>
		public bool IsAposFimPeriodoValido(Hora hora, int index)
		{
			return !EmOutroTurno(hora, index);
		}

		private bool EmOutroTurno(Hora hora, int index)
		{
			for (int i = 0; i < turnos.Count; i++)
			{
				if (i != index && turnos[i].Contem(hora))
					return true;
			}
			return false;
		}
	}
}
