using System.Windows.Forms;

namespace WK.Windows.Forms
{
	/// <summary>
	/// A masked box for a clock time, "HH:mm".
	/// </summary>
	public class HoraTextBox : MaskedTextBox
	{
		public HoraTextBox()
		{
			Mask = "00:00";
		}

		public Hora HoraValue
		{
			get
			{
				// Positions left empty count as zeros
				string[] partes = MaskedTextProvider.ToString(true, true).Replace(PromptChar, '0').Split(':');
				int horas, minutos;
				if (partes.Length == 2 && int.TryParse(partes[0], out horas) && int.TryParse(partes[1], out minutos))
					return new Hora(horas, minutos, 0);
				return Hora.MinValue;
			}
			set { Text = value.Horario; }
		}
	}
}
