using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace WK
{
	public static class Conversao
	{
		public static bool ParaBool(string valor)
		{
			bool resultado;
			return bool.TryParse(valor, out resultado) && resultado;
		}

		/// <summary>The value as the type; null gives the type's default.</summary>
		public static object ParaType(object valor, Type tipo)
		{
			if (valor == null || valor is DBNull)
				return tipo.IsValueType ? Activator.CreateInstance(tipo) : null;
			return Convert.ChangeType(valor, tipo, CultureInfo.InvariantCulture);
		}

		public static string ParaString(ulong valor)
		{
			return valor.ToString(CultureInfo.InvariantCulture);
		}

		/// <summary>The number in the text (C strings may end in '\0'), or padrao.</summary>
		public static double ParaDouble(string valor, double padrao)
		{
			double resultado;
			if (double.TryParse(valor.TrimEnd('\0').Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out resultado))
				return resultado;
			return padrao;
		}

		/// <summary>The old files keep dates as the count of days since 1900-01-01.</summary>
		public static DateTime DataExParaDateTime(ushort dataEx)
		{
			return new DateTime(1900, 1, 1).AddDays(dataEx);
		}

		/// <summary>The value of a property (or field) path such as "Hora.Horario"; null along the way gives null.</summary>
		internal static object Valor(object objeto, string caminho)
		{
			foreach (string nome in caminho.Split('.'))
			{
				if (objeto == null)
					return null;
				PropertyInfo propriedade = objeto.GetType().GetProperty(nome);
				objeto = propriedade != null ? propriedade.GetValue(objeto, null) : objeto.GetType().GetField(nome).GetValue(objeto);
			}
			return objeto;
		}
	}

	public static class DateTimeHelper
	{
		public static bool EhDataZerada(DateTime data)
		{
			return data == DateTime.MinValue;
		}

		public static bool TemInterseccaoPeriodo(DateTime inicio1, DateTime fim1, DateTime inicio2, DateTime fim2)
		{
			return inicio1 <= fim2 && inicio2 <= fim1;
		}

		/// <summary>Whether the day falls in the period, bounds included.</summary>
		public static bool DataNoPeriodo(DateTime data, DateTime inicio, DateTime fim)
		{
			return data.Date >= inicio.Date && data.Date <= fim.Date;
		}

		/// <summary>Whether the moment falls in the period, bounds included.</summary>
		public static bool DataHoraNoPeriodo(DateTime data, DateTime inicio, DateTime fim)
		{
			return data >= inicio && data <= fim;
		}
	}

	/// <summary>A month of a year.</summary>
	[Serializable]
	public class MesAno
	{
		public MesAno()
		{
		}

		public MesAno(DateTime data)
		{
			DataInicial = new DateTime(data.Year, data.Month, 1);
		}

		/// <summary>The month's first day.</summary>
		public DateTime DataInicial { get; set; }
	}

	/// <summary>The month a payroll belongs to.</summary>
	[Serializable]
	public class Competencia : MesAno
	{
		public Competencia()
		{
		}

		public Competencia(DateTime data) : base(data)
		{
		}

		/// <summary>The month's last day.</summary>
		public DateTime DataFinal
		{
			get { return DataInicial.AddMonths(1).AddDays(-1); }
		}

		public override string ToString()
		{
			return DataInicial.ToString("MM/yyyy");
		}
	}

	/// <summary>The text shown for an enum value.</summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class EnumDescricaoAttribute : Attribute
	{
		public EnumDescricaoAttribute(string descricao)
		{
			Descricao = descricao;
		}

		public string Descricao { get; private set; }
	}

	public class WKBizException : Exception
	{
		public WKBizException(string message) : base(message)
		{
		}

		public WKBizException(string message, Exception inner) : base(message, inner)
		{
		}
	}

	/// <summary>Data that breaks a rule.</summary>
	public class WKConsistenciaException : WKBizException
	{
		public WKConsistenciaException(string message) : base(message)
		{
		}
	}

	/// <summary>Something found while processing, told to the user with its detail.</summary>
	public class OcorrenciaException : Exception
	{
		public OcorrenciaException(string message, string detalhe) : base(message)
		{
			DetalheMessage = detalhe;
		}

		public string DetalheMessage { get; private set; }
	}

	public class OcorrenciaCollection : List<OcorrenciaException>
	{
	}
}
