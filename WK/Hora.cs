using System;

namespace WK
{
	/// <summary>
	/// A clock time or an amount of hours, in whole seconds. Amounts may pass 24 hours.
	/// </summary>
	[Serializable]
	public struct Hora
	{
		public static readonly Hora MinValue = new Hora(0, 0, 0);

		private readonly int segundos;

		public Hora(int horas, int minutos, int segundos)
		{
			this.segundos = horas * 3600 + minutos * 60 + segundos;
		}

		public int TotalSegundos
		{
			get { return segundos; }
		}

		/// <summary>"HH:mm"</summary>
		public string Horario
		{
			get { return string.Format("{0:00}:{1:00}", segundos / 3600, segundos % 3600 / 60); }
		}

		public static Hora operator +(Hora a, Hora b) { return new Hora(0, 0, a.segundos + b.segundos); }
		public static Hora operator -(Hora a, Hora b) { return new Hora(0, 0, a.segundos - b.segundos); }
		public static bool operator ==(Hora a, Hora b) { return a.segundos == b.segundos; }
		public static bool operator !=(Hora a, Hora b) { return a.segundos != b.segundos; }
		public static bool operator <(Hora a, Hora b) { return a.segundos < b.segundos; }
		public static bool operator >(Hora a, Hora b) { return a.segundos > b.segundos; }
		public static bool operator <=(Hora a, Hora b) { return a.segundos <= b.segundos; }
		public static bool operator >=(Hora a, Hora b) { return a.segundos >= b.segundos; }

		public override bool Equals(object obj)
		{
			return obj is Hora && ((Hora)obj).segundos == segundos;
		}

		public override int GetHashCode()
		{
			return segundos;
		}

		public override string ToString()
		{
			return Horario;
		}
	}
}
