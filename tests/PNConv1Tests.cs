/*
 * Drives the converter's main window and the event business class against a fresh installation in
 * a temporary folder, checking what the user is told, what lands in the new XML files and which
 * old files remain. Each test gets its own folder, since the constructor points the static
 * RadarInstalacao and RadarInstance settings at a new GUID-named path, and Dispose deletes it.
 * CriaEmpresa writes the company's periods, situations, employee and events plus the old binary
 * files for one day, DataEx; AbreForm then shows a MainFormTeste, whose messages are collected
 * instead of shown. The helpers find controls by the names the form gives them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using PNConv1;
using WK;
using WK.Radar;
using WK.Radar.Data;
using WK.Radar.Objetos;
using WK.Radar.Ponto.Biz;
using WK.Radar.Ponto.Objetos;
using WK.Radar.Windows;
using WK.Windows.Forms;
using Xunit;

namespace Tests
{
	/// <summary>The converter's window, keeping what the user is told.</summary>
	public class MainFormTeste : MainForm
	{
		/// <summary>
		/// Every text passed to MessageBox, in order; tests compare the whole list, so an extra
		/// message fails them.
		/// </summary>
		public List<string> Mensagens = new List<string>();

		/// <summary>
		/// BaseForm's one-argument MessageBox calls this overload, so overriding it catches both,
		/// and no modal box stops the test.
		/// </summary>
		public override void MessageBox(string text, MessageBoxIcon icon)
		{
			Mensagens.Add(text);
		}
	}

	/// <summary>An installation in a temporary folder, with company 0001 open, as RadarWinApp opens it.</summary>
	public class PNConv1Tests : IDisposable
	{
		/// <summary>
		/// Days from 1 January 1900 to 4 March 2024, as a ushort; CriaEmpresa names its day files
		/// with it, and the conversion tests expect them to come out as that date.
		/// </summary>
		private static readonly ushort DataEx = (ushort)(new DateTime(2024, 3, 4) - new DateTime(1900, 1, 1)).Days;
		private readonly string instalacao = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
		private readonly AbreEmpresaResult empresa = new AbreEmpresaResult("0001");
		private readonly string dados;
		private MainFormTeste form;

		public PNConv1Tests()
		{
			RadarInstalacao.Diretorio = instalacao;
			RadarInstance.Modulo = Modulo.Ponto;
			RadarInstance.EmpresaAtual = "0001";
			dados = RadarInstalacao.GetDiretorioDados(Modulo.Ponto, "0001");
			// Grava creates files with File.Create, which does not make folders, so the two day
			// folders are made here.
			Directory.CreateDirectory(dados + "Apuracao");
			Directory.CreateDirectory(dados + "Batidas");
		}

		public void Dispose()
		{
			if (form != null)
				form.Dispose();
			// Recursive delete of the whole installation folder, including whatever the conversion
			// wrote.
			Directory.Delete(instalacao, true);
		}

		private void CriaEmpresa()
		{
			PeriodosEmpresarial periodos = new PeriodosEmpresarial();
			periodos.DataInferiorMovimentacao = new DateTime(2024, 1, 1);
			periodos.DataSuperiorMovimentacao = new DateTime(2024, 12, 31);
			RadarBaseDataService.Grava(empresa, "periodos.xml", periodos);
			RadarBaseDataService.Grava(empresa, "situacoes.xml", new List<Situacao> {
				new Situacao { Id = 1, Codigo = 10, Descricao = "Horas trabalhadas" },
				new Situacao { Id = 2, Codigo = 20, Descricao = "Adicional noturno" } });
			RadarBaseDataService.Grava(empresa, "funcionarios.xml", new List<FuncionarioSimplificado> { new FuncionarioSimplificado { Id = 1 } });
			File.WriteAllText(dados + "evPonto.xml", "<eventosPonto><eventoPonto id=\"1\" codigo=\"1\" descricao=\"Horas normais\" />"
				+ "<eventoPonto id=\"2\" codigo=\"2\" descricao=\"Horas noturnas\" /></eventosPonto>");
			// The old installation's files: a header record, then the records
			Grava("PNProp.dat", w => { w.Write(new byte[276]); w.Write((ushort)1); });
			Grava("PNSelFu.dat", w => { w.Write(new byte[14]); w.Write(1000001.0); w.Write(0u); w.Write((ushort)0); });
			Grava("PNProg.dat", w => { w.Write(new byte[50]); w.Write(0u); w.Write(new byte[30]); w.Write((ushort)(DataEx - 3));
				w.Write((ushort)(DataEx + 30)); w.Write(0u); w.Write((ushort)0x0100); w.Write((ushort)3); w.Write(0u); });
			Grava(@"Apuracao\Apu" + DataEx + ".DAT", w => { w.Write(new byte[14]); w.Write(0u); w.Write(new byte[10]); });
			Grava(@"Apuracao\ABT" + DataEx + ".dat", w => { w.Write(new byte[24]); w.Write(123456ul); w.Write(1u); w.Write(0u);
				w.Write((ushort)800); w.Write((ushort)0); w.Write(0u); });
			Grava(@"Apuracao\ASt" + DataEx + ".dat", w => { w.Write(new byte[10]); w.Write(1u); w.Write((ushort)1); w.Write((ushort)800); w.Write((ushort)0); });
			Grava(@"Batidas\C" + DataEx + ".dat", w => { w.Write(new byte[24]); w.Write(123456ul); w.Write(0u); w.Write((ushort)0);
				w.Write((ushort)1200); w.Write(new byte[8]); });
		}

		private void Grava(string arquivo, Action<BinaryWriter> escreve)
		{
			// The writer and its file are closed before the test goes on, so the converter can
			// open and later delete them.
			using (BinaryWriter writer = new BinaryWriter(File.Create(dados + arquivo)))
				escreve(writer);
		}

		private MainFormTeste AbreForm()
		{
			// Kept in the field so Dispose can close it even when an assertion fails.
			form = new MainFormTeste();
			form.Show();
			return form;
		}

		private T Controle<T>(string nome) where T : Control
		{
			// Searches all nested controls; a name that is not found throws at the index instead
			// of returning null.
			return (T)form.Controls.Find(nome, true)[0];
		}

		private void Clica(string botao)
		{
			// Buttons are named after their action with a Button suffix, e.g. "adicionar" finds
			// adicionarButton.
			Controle<Button>(botao + "Button").PerformClick();
		}

		private string[] Linha(int linha)
		{
			// The cells hold the texts WKGrid.Reload added, so casting each Value to string gives
			// the row as shown.
			return Controle<WKGrid>("wkGrid1").GridControl.Rows[linha].Cells.Cast<DataGridViewCell>().Select(c => (string)c.Value).ToArray();
		}

		private void Mapeia(ushort idEvento, ushort idSituacao, TipoHoras tipo)
		{
			Controle<EventoPontoTextBox>("eventoPontoTextBox").IdEvento = idEvento;
			Controle<SituacaoTextBox>("situacaoTextBox").IdSituacao = idSituacao;
			Controle<TipoHorasComboBox>("tipoHorasComboBox").TipoHorasSelecionado = tipo;
		}

		private void Periodo(string inicio, string fim)
		{
			Controle<DataTextBox>("dataIniTextBox").Text = inicio;
			Controle<DataTextBox>("dataFimTextBox").Text = fim;
		}

		/// <summary>Runs the action on the dialog of the type once it is open.</summary>
		private static void NoDialogo<T>(Action<T> acao) where T : Form
		{
			// Set to null first so the lambda can refer to itself and unhook after its single run.
			EventHandler idle = null;
			idle = delegate
			{
				T dialogo = Application.OpenForms.OfType<T>().FirstOrDefault();
				// Idle also fires before the dialog is open or shown; this waits until a visible
				// one of the type exists, and unhooks before acting so a Close or click inside
				// acao cannot run it twice.
				if (dialogo != null && dialogo.Visible)
				{
					Application.Idle -= idle;
					acao(dialogo);
				}
			};
			Application.Idle += idle;
		}

		private static string[][] Linhas(ListaForm lista)
		{
			return lista.Grid.GridControl.Rows.Cast<DataGridViewRow>()
				.Select(r => r.Cells.Cast<DataGridViewCell>().Select(c => (string)c.Value).ToArray()).ToArray();
		}

		[Fact]
		public void SemPeriodoDeMovimentacaoAvisaEFecha()
		{
			AbreForm();

			// No periods file was written, so opening the window alone is expected to give this
			// single message and hide it.
			Assert.Equal(new[] { "Período de movimentação do Radar Empresarial deve ser informado." }, form.Mensagens);
			Assert.False(form.Visible);
		}

		[Fact]
		public void EventoPontoBizGravaLeEBuscaSemOsIdsReservados()
		{
			// The file holds only ids 27, 30, 39, 45 and 52, each with a code equal to its id.
			File.WriteAllText(dados + "evPonto.xml", "<eventosPonto>" + string.Concat(new[] { 27, 30, 39, 45, 52 }.Select(
				id => string.Format("<eventoPonto id=\"{0}\" codigo=\"{0}\" descricao=\"E{0}\" />", id))) + "</eventosPonto>");
			EventoPontoBiz biz = new EventoPontoBiz(empresa);
			EventoPonto novo = new EventoPonto { Codigo = 100, Descricao = "Novo" };
			EventoPonto repetido = new EventoPonto { Codigo = 27 };

			biz.Grava(ref novo);

			// Busca is expected to leave out 30 and 45, while BuscaTodos still counts all six and
			// Le still reads 30; the new event gets 53, one above the highest id in the file.
			Assert.Equal(new ushort[] { 27, 39, 52, 53 }, biz.Busca().Select(e => e.Id));
			Assert.Equal(6, biz.BuscaTodos().Length);
			Assert.Null(biz.Existe(30));
			Assert.Equal("E30", biz.Le(30).Descricao);
			Assert.Equal("Novo", biz.Le(53).Descricao);
			// A second event with code 27, which already exists, is expected to be refused with
			// WKConsistenciaException.
			Assert.Throws<WKConsistenciaException>(() => biz.Grava(ref repetido));
		}

		[Fact]
		public void EventoComEventosFolhaETabelasVoltaComoFoiGravado()
		{
			EventoPontoBiz biz = new EventoPontoBiz(empresa);
			EventoPonto evento = new EventoPonto { Codigo = 7, Descricao = "Extras", Tipo = TipoEventoPonto.HorasExtrasDiurnas,
				TipoInfluenciaBancoHoras = TipoInfluenciaBancoHoras.Somar, PercentualACJEF = 50.5m, PercentualNormal = 1.25m,
				PercentualFeriado = 100m, PerdeDSR = true };
			evento.AdicionaIdEventoFolha(5);
			evento.AdicionaIdEventoFolha(6);
			EventoPonto.EventoFolhaTabela tabela = new EventoPonto.EventoFolhaTabela { Id = 1, IdTabela = 2 };
			tabela.AdicionaIdEventoFolha(9);
			evento.AdicionaEventoFolhaTabela(tabela);

			biz.Grava(ref evento);
			EventoPonto lido = biz.Le(evento.Id);

			// Fields not set on the event, PercentualDSR and GeraOcorrencia, are expected back as
			// 0 and false.
			Assert.Equal(new object[] { (ushort)7, "Extras", TipoEventoPonto.HorasExtrasDiurnas, TipoInfluenciaBancoHoras.Somar, 50.5m, 1.25m, 100m, 0m, true, false },
				new object[] { lido.Codigo, lido.Descricao, lido.Tipo, lido.TipoInfluenciaBancoHoras, lido.PercentualACJEF, lido.PercentualNormal,
					lido.PercentualFeriado, lido.PercentualDSR, lido.PerdeDSR, lido.GeraOcorrencia });
			Assert.Equal(new ushort[] { 5, 6 }, lido.BuscaIdsEventosFolha());
			EventoPonto.EventoFolhaTabela tabelaLida = lido.GetEventosFolhaTabela().Single();
			Assert.Equal(new ushort[] { 1, 2, 9 }, new[] { tabelaLida.Id, tabelaLida.IdTabela, tabelaLida.BuscaIdsEventosFolha().Single() });
		}

		[Fact]
		public void RestauraCopiaOsEventosDoSistemaPeloIdPadrao()
		{
			EventoPontoBiz biz = new EventoPontoBiz(empresa);
			EventoPonto sistema1 = new EventoPonto { Codigo = 1, Descricao = "Normais do sistema" };
			EventoPonto sistema2 = new EventoPonto { Codigo = 2, Descricao = "Noturnas do sistema" };
			EventoPonto mesmoCodigo = new EventoPonto { Codigo = 1, Descricao = "Outro" };
			EventoPonto daEmpresa = new EventoPonto { Codigo = 1, Descricao = "Antigo", IdPadrao = 1 };
			biz.GravaSistema(ref sistema1);
			biz.GravaSistema(ref sistema2);
			biz.GravaSistema(ref mesmoCodigo);
			biz.Grava(ref daEmpresa);
			// A third system event with code 1 is expected to get id 1 rather than a new id.
			Assert.Equal(1, mesmoCodigo.Id);

			biz.Restaura();

			// After Restaura the company list is expected to hold just the two system events, each
			// with IdPadrao equal to its Id, and no longer the company's own Antigo copy.
			Assert.Equal(new[] { "1 1 Normais do sistema", "2 2 Noturnas do sistema" },
				biz.BuscaTodos().Select(e => e.Id + " " + e.IdPadrao + " " + e.Descricao));
		}

		[Fact]
		public void CaixaDeEventoSelecionaPeloCodigoDigitadoOuPelaConsultaF4()
		{
			CriaEmpresa();
			AbreForm();
			EventoPontoTextBox evento = Controle<EventoPontoTextBox>("eventoPontoTextBox");
			SituacaoTextBox situacao = Controle<SituacaoTextBox>("situacaoTextBox");

			// Focus moves away after each typing, which is when the box is expected to look the
			// code up and fill its label.
			evento.Focus();
			evento.Text = "2";
			situacao.Focus();
			situacao.Text = "10";
			evento.Focus();
			Assert.Equal("Horas noturnas", Controle<Label>("eventoPontoDescricaoLabel").Text);
			Assert.Equal(2, evento.IdEvento);
			Assert.Equal("Horas trabalhadas", Controle<Label>("situacaoDescricaoLabel").Text);

			evento.Text = "9";
			situacao.Focus();
			evento.Focus();
			evento.Text = "x";
			situacao.Focus();
			evento.Focus();
			evento.Text = "70000";
			situacao.Focus();
			// Code 9 is not in evPonto.xml, so it is expected to be unknown; "x" and 70000 are
			// both expected to be rejected as invalid codes.
			Assert.Equal(new[] { "Evento inválido!", "O código do evento informado é inválido", "O código do evento informado é inválido" }, form.Mensagens);

			string[][] consulta = null;
			// Registered before the key press, since the handler runs from Application.Idle once
			// the dialog is visible; it records the listed rows, makes row 0 current and clicks
			// the dialog's only button.
			NoDialogo<ListaForm>(lista =>
			{
				consulta = Linhas(lista);
				lista.Grid.GridControl.CurrentCell = lista.Grid.GridControl.Rows[0].Cells[0];
				lista.Controls.OfType<Button>().Single().PerformClick();
			});
			// OnKeyDown is protected, so F4 is sent by reflection to the box itself.
			typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(evento, new object[] { new KeyEventArgs(Keys.F4) });
			Assert.Equal(new[] { new[] { "1", "Horas normais" }, new[] { "2", "Horas noturnas" } }, consulta);
			Assert.Equal(1, evento.IdEvento);
			Assert.Equal("1", evento.Text);

			EventoPonto outroCodigo = new EventoPonto { Codigo = 7, Descricao = "Faltas" };
			evento.EventoPontoBiz.Grava(ref outroCodigo);
			// Setting EventoSelecionado from code is expected to update both IdEvento and the
			// shown code.
			evento.EventoSelecionado = outroCodigo;
			Assert.Equal(outroCodigo.Id, evento.IdEvento);
			Assert.Equal("7", evento.Text);
		}

		[Fact]
		public void MapeamentoAdicionaAlteraERemove()
		{
			CriaEmpresa();
			AbreForm();
			// WKGrid raises LinhaSelecionada only while its grid is focused, so each CurrentCell
			// change below is made on a focused grid to start editing that row.
			GridControlFocado().Focus();

			Mapeia(1, 1, TipoHoras.Normais);
			Clica("adicionar");
			Assert.Equal(new[] { "1", "Horas normais", "10", "Horas trabalhadas" }, Linha(0));
			// Making row 0 current selects it, which gives ItensEditor a copy of the item and its
			// index, so alterar and remover act on it.
			GridControlFocado().CurrentCell = GridControlFocado().Rows[0].Cells[0];
			Controle<SituacaoTextBox>("situacaoTextBox").IdSituacao = 2;
			Clica("alterar");
			Assert.Equal(new[] { "1", "Horas normais", "20", "Adicional noturno" }, Linha(0));
			GridControlFocado().CurrentCell = GridControlFocado().Rows[0].Cells[0];
			Clica("remover");

			Assert.Empty(form.Mensagens);
			Assert.Equal(0, GridControlFocado().RowCount);
		}

		private DataGridView GridControlFocado()
		{
			DataGridView grade = Controle<WKGrid>("wkGrid1").GridControl;
			grade.Focus();
			return grade;
		}

		[Theory]
		[InlineData(0, 1, TipoHoras.Normais, "Evento ponto deve ser informado.")]
		[InlineData(1, 0, TipoHoras.Normais, "Situação deve ser informada.")]
		[InlineData(1, 1, TipoHoras.Nenhum, "Tipo de horas deve ser informado.")]
		public void MapeamentoSemUmCampoERecusado(ushort idEvento, ushort idSituacao, TipoHoras tipo, string mensagem)
		{
			CriaEmpresa();
			AbreForm();

			Mapeia(idEvento, idSituacao, tipo);
			Clica("adicionar");

			// The refusal is expected as the only message, and nothing reaches the grid.
			Assert.Equal(new[] { mensagem }, form.Mensagens);
			Assert.Equal(0, Controle<WKGrid>("wkGrid1").RowCount);
		}

		/// <summary>
		/// The periods file allows 01/01/2024 to 31/12/2024; each case breaks one rule: an empty
		/// start, an end before the start, a start before January and an end after December.
		/// </summary>
		[Theory]
		[InlineData("00/00/0000", "31/03/2024", "Período deve ser informado.")]
		[InlineData("31/03/2024", "01/03/2024", "Data final do período deve ser maior que a data inicial.")]
		[InlineData("01/12/2023", "31/03/2024", "Período inicial deve ser maior ou igual ao campo \"Mês Inicial\" do período de movimentação do Radar Empresarial.")]
		[InlineData("01/03/2024", "01/01/2025", "Período final deve ser menor ou igual ao campo \"Mês Final\" do período de movimentação do Radar Empresarial.")]
		public void PeriodoForaDasRegrasERecusado(string inicio, string fim, string mensagem)
		{
			CriaEmpresa();
			AbreForm();

			Periodo(inicio, fim);
			Clica("converter");

			Assert.Equal(new[] { mensagem }, form.Mensagens);
			// PNProg.dat remaining shows that the refused conversion left the old files in place.
			Assert.True(File.Exists(dados + "PNProg.dat"));
		}

		[Fact]
		public void ConverteOsArquivosAntigosNosNovosRegistros()
		{
			CriaEmpresa();
			AbreForm();
			Mapeia(1, 1, TipoHoras.Normais);
			Clica("adicionar");
			Periodo("01/03/2024", "31/03/2024");

			Clica("converter");

			// On success the window shows one message and closes.
			Assert.Equal(new[] { "Conversão concluída com sucesso" }, form.Mensagens);
			Assert.False(form.Visible);
			Programacao programacao = RadarBaseDataService.Le<List<Programacao>>(empresa, "programacoes.xml").Single();
			Assert.Equal(new object[] { 1u, TipoProgramacao.Horario, (ushort)3, new DateTime(2024, 3, 1) },
				new object[] { programacao.IdFuncionario, programacao.Tipo, programacao.IdHorario, programacao.DataInicial });
			Rep rep = RadarBaseDataService.Le<List<Rep>>(empresa, "reps.xml").Single();
			Assert.Equal(123456ul, rep.NumeroFabricacao);
			Assert.Equal(new[] { "04/03/2024 08:00 Apurada 1", "04/03/2024 12:00 Cartao 1" },
				RadarBaseDataService.Le<List<Marcacao>>(empresa, "marcacoes.xml").Select(m => m.Data.ToString("dd/MM/yyyy HH:mm") + " " + m.Tipo + " " + m.IdRep));
			Calculo calculo = RadarBaseDataService.Le<List<Calculo>>(empresa, "calculos.xml").Single();
			Assert.Equal(new object[] { new DateTime(2024, 3, 1), new DateTime(2024, 3, 31), "03/2024", 1u },
				new object[] { calculo.InicioPonto, calculo.FinalPonto, calculo.Competencia.ToString(), calculo.FuncionariosApuracao.Single() });
			DiaApurado dia = new ApuracaoBiz().Le(calculo.Id).GetFuncionarioApurado(1).DiasApurados.Single(d => d.SituacoesApuradas.Count > 0);
			Assert.Equal(new DateTime(2024, 3, 4), dia.Data);
			Assert.Equal(new Hora(8, 0, 0), dia.SituacoesApuradas.Single(s => s.IdSituacao == 1).Horas.HorasDiurnas);
			// Afterwards only PNProp.dat is expected among the top-level .dat files, and the
			// Apuracao and Batidas folders and evPonto.xml are expected to be gone.
			Assert.Equal(new[] { "PNProp.dat" }, Directory.GetFiles(dados, "*.dat").Select(Path.GetFileName));
			Assert.False(Directory.Exists(dados + "Apuracao") || Directory.Exists(dados + "Batidas") || File.Exists(dados + "evPonto.xml"));
		}

		[Fact]
		public void DiasForaDoPeriodoNaoSaoConvertidosNemExcluidos()
		{
			CriaEmpresa();
			AbreForm();
			// The period ends on 3 March, a day before DataEx, so that day's files are expected to
			// be neither converted nor deleted, while PNProg.dat is still expected to be removed.
			Periodo("01/03/2024", "03/03/2024");

			Clica("converter");

			Assert.Equal(new[] { "Conversão concluída com sucesso" }, form.Mensagens);
			Assert.Empty(RadarBaseDataService.Le<List<Marcacao>>(empresa, "marcacoes.xml"));
			// Compared in ordinal order, where upper case sorts before lower case: "ABT" comes
			// before "ASt" because 'B' precedes 'S', and "ASt" before "Apu" because 'S' precedes
			// 'p'.
			Assert.Equal(new[] { "ABT", "ASt", "Apu", "C" }.Select(p => p + DataEx),
				Directory.GetFiles(dados, "*", SearchOption.AllDirectories).Select(Path.GetFileNameWithoutExtension).Where(f => f.EndsWith(DataEx.ToString())).OrderBy(f => f, StringComparer.Ordinal));
			Assert.False(File.Exists(dados + "PNProg.dat"));
		}

		[Fact]
		public void CalculosComPeriodosPontoEmComumMostramOcorrenciasENadaConverte()
		{
			CriaEmpresa();
			// The first calculation covers 21 February to 20 March and the second 15 March to 14
			// April, so they share 15 to 20 March.
			RadarBaseDataService.Grava(empresa, "calculos.xml", new List<Calculo> {
				new Calculo { Id = 1, TipoFolha = TipoFolha.Mensal, Competencia = new Competencia(new DateTime(2024, 3, 1)), InicioPonto = new DateTime(2024, 2, 21), FinalPonto = new DateTime(2024, 3, 20) },
				new Calculo { Id = 2, TipoFolha = TipoFolha.Varias, Competencia = new Competencia(new DateTime(2024, 4, 1)), InicioPonto = new DateTime(2024, 3, 15), FinalPonto = new DateTime(2024, 4, 14) } });
			AbreForm();
			Mapeia(1, 1, TipoHoras.Normais);
			Clica("adicionar");
			Periodo("01/03/2024", "31/03/2024");
			string[][] ocorrencias = null;
			// The occurrence dialog is read and closed from Application.Idle once it is visible,
			// so the test does not depend on how the converter opens it.
			NoDialogo<OcorrenciaForm>(dialogo => { ocorrencias = Linhas(dialogo); dialogo.Close(); });

			Clica("converter");

			Assert.Equal(new[] { new[] { "Cálculos com períodos ponto em comum. Os períodos devem ser corrigidos para efetuar a conversão.",
				"03/2024 (Mensal) - 04/2024 (Varias)" } }, ocorrencias);
			Assert.Empty(form.Mensagens);
			Assert.True(form.Visible);
			// Nothing is converted: the window stays open, PNProg.dat stays and no marcacoes.xml
			// is written.
			Assert.True(File.Exists(dados + "PNProg.dat"));
			Assert.False(File.Exists(dados + "marcacoes.xml"));
		}
	}
}
