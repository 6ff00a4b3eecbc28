/*
 * Builds a schedule of two shifts, 08:00 to 12:00 and 13:00 to 17:00, each with ten-minute
 * tolerances around its start and end. It then runs it in a framework DataForm that fills itself
 * with a TurnoUserControl, and lists each shift's clock times on the console once the window is
 * gone.
 */
using System;
using System.Windows.Forms;
using WK;
using WK.Radar.Objetos;
using WK.Windows.Forms;

namespace DFHorario
{
	// Example: a form of the framework hosting TurnoUserControl, shown a Horario with two shifts;
	// the shifts it takes back are printed when the window closes.
	public class Exemplo
	{
		[STAThread]
		public static void Main()
		{
			Horario horario = new Horario();
			// Index -1 matches no existing shift, so AdicionaTurnoHorario appends instead of
			// replacing.
			horario.AdicionaTurnoHorario(-1, Turno(new Hora(8, 0, 0), new Hora(12, 0, 0)));
			horario.AdicionaTurnoHorario(-1, Turno(new Hora(13, 0, 0), new Hora(17, 0, 0)));

			DataForm form = new DataForm();
			form.Text = "Turnos do horário";
			TurnoUserControl turnos = new TurnoUserControl();
			turnos.Dock = DockStyle.Fill;
			form.ClientSize = turnos.Size;
			form.Controls.Add(turnos);
			// The handler runs while Application.Run is still active, so RecuperaRegistros is
			// called before the loop below reads the schedule.
			form.FormClosed += delegate { form.RecuperaRegistros(); };
			form.MostraRegistros(horario);
			Application.Run(form);

			foreach (TurnoHorario turno in horario.GetTurnosHorario())
			{
				// The Formatado properties wrap each time into one day, so a value of 25:00 prints
				// as 01:00.
				Console.WriteLine("{0} ({1} a {2}) - {3} ({4} a {5})",
					turno.HoraInicioFormatado, turno.AntesInicioFormatado, turno.AposInicioFormatado,
					turno.HoraFimFormatado, turno.AntesFimFormatado, turno.AposFimFormatado);
			}
		}

		private static TurnoHorario Turno(Hora inicio, Hora fim)
		{
			Hora tolerancia = new Hora(0, 10, 0);
			TurnoHorario turno = new TurnoHorario();
			turno.HoraInicio = inicio;
			// For a start of 08:00 this gives 07:50 before and 08:10 after.
			turno.AntesInicio = inicio - tolerancia;
			turno.AposInicio = inicio + tolerancia;
			turno.HoraFim = fim;
			turno.AntesFim = fim - tolerancia;
			turno.AposFim = fim + tolerancia;
			return turno;
		}
	}
}
