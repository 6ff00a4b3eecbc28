/*
 * xUnit tests that drive a TurnoUserControl hosted on a FormTeste. They do it by typing into its
 * hour boxes, clicking its buttons by name and selecting grid rows, then checking the grid, the
 * fields and the captured messages. xUnit builds a new instance for each test, so the constructor
 * gives every test a fresh record with two shifts, 08:00–12:00 and 13:00–17:00, shown on the form.
 * Dispose then closes the form. The assembly attribute runs the tests one at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DFHorario;
using WK;
using WK.Radar.Objetos;
using WK.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>A DataForm that keeps what the user is told instead of showing it.</summary>
	public class FormTeste : DataForm
	{
		/// <summary>
		/// Collects each text passed to MessageBox, in order. An empty list means no rule refused
		/// the shift.
		/// </summary>
		public List<string> Mensagens = new List<string>();

		public override void MessageBox(string text, MessageBoxIcon icon)
		{
			Mensagens.Add(text);
		}
	}

	public class TurnoUserControlTests : IDisposable
	{
		/// <summary>
		/// Index order matters: 0 start, 1 before start, 2 after start, 3 end, 4 before end, 5
		/// after end. Campo, Preenche and Campos use these indexes, and the tests compare grid rows
		/// with Campos in this same order.
		/// </summary>
		private static readonly string[] Nomes = { "inicio", "antesInicio", "aposInicio", "fim", "antesFim", "aposFim" };
		private readonly FormTeste form = new FormTeste();
		private readonly TurnoUserControl controle = new TurnoUserControl();
		private readonly Horario horario = new Horario();

		public TurnoUserControlTests()
		{
			// Turno parses the times through the control's own boxes, so the control must exist
			// before this runs, though it is not yet on the form.
			horario.AdicionaTurnoHorario(-1, Turno("08:00", "07:50", "08:10", "12:00", "11:50", "12:10"));
			horario.AdicionaTurnoHorario(-1, Turno("13:00", "12:50", "13:10", "17:00", "16:50", "17:10"));
			form.Controls.Add(controle);
			// The control is added before MostraRegistros so the record reaches it. After loading,
			// the fields read 00:00, as the first test checks.
			form.MostraRegistros(horario);
			form.Show();
		}

		public void Dispose()
		{
			form.Dispose();
		}

		/// <summary>
		/// Writes each string into the matching box and reads back its parsed HoraValue. The boxes
		/// are left filled.
		/// </summary>
		private TurnoHorario Turno(params string[] horas)
		{
			Preenche(horas);
			TurnoHorario turno = new TurnoHorario();
			turno.HoraInicio = Campo(0).HoraValue;
			turno.AntesInicio = Campo(1).HoraValue;
			turno.AposInicio = Campo(2).HoraValue;
			turno.HoraFim = Campo(3).HoraValue;
			turno.AntesFim = Campo(4).HoraValue;
			turno.AposFim = Campo(5).HoraValue;
			return turno;
		}

		private T Controle<T>(string nome) where T : Control
		{
			// Find with true also searches nested children. Indexing with [0] throws if no control
			// has that name.
			return (T)controle.Controls.Find(nome, true)[0];
		}

		private HoraTextBox Campo(int i)
		{
			return Controle<HoraTextBox>(Nomes[i] + "HorasControl");
		}

		private void Preenche(params string[] horas)
		{
			for (int i = 0; i < horas.Length; i++)
				Campo(i).Text = horas[i];
		}

		private string[] Campos()
		{
			// An empty field reads back as "00:00".
			return Enumerable.Range(0, 6).Select(i => Campo(i).HoraValue.Horario).ToArray();
		}

		private DataGridView Grade
		{
			get { return Controle<WKGrid>("wkGrid").GridControl; }
		}

		private string[] Linha(int linha)
		{
			return Grade.Rows[linha].Cells.Cast<DataGridViewCell>().Select(c => (string)c.Value).ToArray();
		}

		private void Clica(string botao)
		{
			Controle<Button>(botao + "DataButton").PerformClick();
		}

		private void Seleciona(int linha)
		{
			// Gives the grid focus before setting the current cell, as a user's click would.
			Grade.Focus();
			Grade.CurrentCell = Grade.Rows[linha].Cells[0];
		}

		[Fact]
		public void MostraOsTurnosNaGradeELimpaOsCampos()
		{
			Assert.Equal(2, Grade.RowCount);
			Assert.Equal(new[] { "13:00", "12:50", "13:10", "17:00", "16:50", "17:10" }, Linha(1));
			Assert.All(Campos(), hora => Assert.Equal("00:00", hora));
		}

		[Fact]
		public void SelecionarUmaLinhaLevaOTurnoAosCampos()
		{
			Seleciona(1);

			Assert.Equal(Linha(1), Campos());
		}

		[Fact]
		public void AdicionarGravaOTurnoAvisaELimpaOsCampos()
		{
			int alteracoes = 0;
			controle.AlterouTurnos += delegate { alteracoes++; };
			Preenche("18:00", "17:50", "18:10", "22:00", "21:50", "22:10");

			Clica("adicionar");

			Assert.Empty(form.Mensagens);
			Assert.Equal(new[] { "18:00", "17:50", "18:10", "22:00", "21:50", "22:10" }, Linha(2));
			Assert.Equal(1, alteracoes);
			Assert.All(Campos(), hora => Assert.Equal("00:00", hora));
		}

		[Fact]
		public void TurnoQuePassaDaMeiaNoiteTerminaNoDiaSeguinte()
		{
			Preenche("22:00", "21:50", "22:10", "06:00", "05:50", "06:10");

			Clica("adicionar");

			Assert.Empty(form.Mensagens);
			// A shift from 22:00 to 06:00 runs 2 hours to midnight plus 6 after it, 8 hours in
			// all. It sits at index 2, after the two loaded shifts.
			Assert.Equal(new Hora(8, 0, 0), controle.HorarioEmEdicao.GetTurnosHorario()[2].TotalHoras);
			Assert.Equal(new[] { "22:00", "21:50", "22:10", "06:00", "05:50", "06:10" }, Linha(2));
		}

		[Fact]
		public void DeixarAEntradaOuASaidaCopiaAHoraParaSuasTolerancias()
		{
			// Moving focus to another box is what makes the previous box copy its hour. For
			// example, 09:30 goes into fields 1 and 2, and 11:45 goes into fields 4 and 5.
			Campo(0).Focus();
			Campo(0).Text = "09:30";
			Campo(3).Focus();
			Campo(3).Text = "11:45";
			Campo(1).Focus();

			Assert.Equal(new[] { "09:30", "09:30", "09:30", "11:45", "11:45", "11:45" }, Campos());
		}

		[Fact]
		public void AlterarTrocaOTurnoSelecionadoERemoverORetira()
		{
			Seleciona(1);
			// The new tolerance lies in the shift's own old period, which is not another shift's
			Preenche("13:30", "13:20", "13:40");
			Clica("alterar");
			Seleciona(0);
			Clica("remover");

			Assert.Empty(form.Mensagens);
			Assert.Equal(1, Grade.RowCount);
			Assert.Equal(new[] { "13:30", "13:20", "13:40", "17:00", "16:50", "17:10" }, Linha(0));
		}

		[Theory]
		[InlineData(1, "A tolerância anterior à data inicial deve ser menor ou igual à hora inicial.", "18:00", "18:05", "18:10", "22:00", "21:50", "22:10")]
		[InlineData(1, "A tolerância anterior à data inicial está dentro de outro período.", "18:00", "16:00", "18:10", "22:00", "21:50", "22:10")]
		[InlineData(2, "A tolerância após deve ser maior ou igual à hora inicial.", "18:00", "17:50", "17:55", "22:00", "21:50", "22:10")]
		[InlineData(4, "A tolerância anterior deve ser menor  ou igual à hora final.", "18:00", "17:50", "18:10", "22:00", "22:05", "22:10")]
		[InlineData(5, "A tolerância posterior à data final deve ser maior ou igual à hora final.", "18:00", "17:50", "18:10", "22:00", "21:50", "21:55")]
		[InlineData(5, "A tolerância posterior à data final está dentro de outro período.", "06:00", "05:50", "06:10", "07:00", "06:50", "09:00")]
		[InlineData(0, "A quantidade de horas no turno deve ser maior que zero.", "18:00", "18:00", "18:00", "18:00", "18:00", "18:00")]
		public void CadaRegraRecusaOTurnoComSuaMensagem(int campo, string mensagem, params string[] horas)
		{
			// In each case the box named by campo takes focus, and both the grid and the edited
			// record keep their two shifts. For example, a before-start tolerance of 16:00 falls
			// inside the 13:00–17:00 shift.
			Preenche(horas);

			Clica("adicionar");

			Assert.Equal(new[] { mensagem }, form.Mensagens);
			Assert.True(Campo(campo).Focused);
			Assert.Equal(2, Grade.RowCount);
			Assert.Equal(2, controle.HorarioEmEdicao.GetTurnosHorario().Length);
		}

		[Fact]
		public void RecuperarRegistrosDeixaORegistroComExatamenteOsTurnosEditados()
		{
			Seleciona(0);
			Clica("remover");
			// Removing changes only the edited copy. The shown record still holds two shifts until
			// RecuperaRegistros runs.
			Assert.Equal(2, horario.GetTurnosHorario().Length);

			form.RecuperaRegistros();
			form.RecuperaRegistros();

			// Single throws unless exactly one shift remains, so calling RecuperaRegistros twice
			// must not add shifts again.
			Assert.Equal("13:00", horario.GetTurnosHorario().Single().HoraInicioFormatado.Horario);
		}
	}
}
