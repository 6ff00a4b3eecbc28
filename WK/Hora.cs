/*
 * Every operator, Equals and the hash work only on the one seconds count, so two Hora values built
 * from different parts compare equal when their totals match. XML serialization also keeps only
 * that integer.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace WK
{
	/// <summary>
	/// A clock time or an amount of hours, in whole seconds. Amounts may pass 24 hours.
	/// </summary>
	[Serializable]
	public struct Hora : IXmlSerializable
	{
		/// <summary>
		/// Zero seconds, the same value as default(Hora).
		/// </summary>
		public static readonly Hora MinValue = new Hora(0, 0, 0);

		private int segundos;

		public Hora(int horas, int minutos, int segundos)
		{
			// The parts need not be in range: new Hora(0, 90, 0) holds 5400 seconds, that is
			// 01:30.
			this.segundos = horas * 3600 + minutos * 60 + segundos;
		}

		public int TotalSegundos
		{
			get { return segundos; }
		}

		/// <summary>"HH:mm"</summary>
		public string Horario
		{
			// Hours are not wrapped at 24: 90000 seconds shows as "25:00".
			get { return string.Format("{0:00}:{1:00}", segundos / 3600, segundos % 3600 / 60); }
		}

		/// <summary>
		/// Results go through the constructor as plain seconds, so subtracting a later time gives a
		/// negative count.
		/// </summary>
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
			// Matches operator ==, and GetHashCode returns the same count, so equal values hash
			// alike.
			return obj is Hora && ((Hora)obj).segundos == segundos;
		}

		public override int GetHashCode()
		{
			return segundos;
		}

		// Kept in files as its count of seconds
		XmlSchema IXmlSerializable.GetSchema()
		{
			return null;
		}

		void IXmlSerializable.ReadXml(XmlReader reader)
		{
			// Reads the element's text as an int and moves the reader past the element.
			segundos = reader.ReadElementContentAsInt();
		}

		void IXmlSerializable.WriteXml(XmlWriter writer)
		{
			// Writes only the number; the serializer writes the surrounding element.
			writer.WriteValue(segundos);
		}

		public override string ToString()
		{
			return Horario;
		}
	}
}
