/*
 * Lets the user pick a record three ways: a ValidaTexto handler judges the typed text when the box
 * is validated, a LeRegistro handler loads a record when IdRegistroSelecionado is set, and F4
 * opens a ListaForm built from what the F4 handler puts in F4EventArgs. Each path ends by setting
 * RegistroSelecionado, which rewrites the box's text and DescricaoLabel from property paths read
 * through Conversao.Valor. OcorrenciaForm reuses ListaForm's grid dialog to list occurrences, and
 * DataTextBox turns a masked date into a DateTime.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

namespace WK.Windows.Forms
{
	/// <summary>
	/// With Handled set, Valido true selects Registro, while Valido false shows ErrorMessage and
	/// keeps focus in the box.
	/// </summary>
	public class ValidaTextoEventArgs : EventArgs
	{
		/// <summary>Set when the handler judged the text; else the box only clears a blank one.</summary>
		public bool Handled { get; set; }
		public bool Valido { get; set; }
		public object Registro { get; set; }
		public string ErrorMessage { get; set; }
	}

	public delegate void ValidaTextoEventHandler(object sender, ValidaTextoEventArgs e);

	public class F4EventArgs : EventArgs
	{
		public F4EventArgs()
		{
			// Created empty so the F4 handler adds the lookup's columns to it.
			Columns = new WKGridColumnCollection();
		}

		public object DataSource { get; set; }
		public string NomeConsulta { get; set; }
		public WKGridColumnCollection Columns { get; private set; }
	}

	public delegate void F4EventHandler(object sender, F4EventArgs e);

	public class LeRegistroEventArgs : EventArgs
	{
		public LeRegistroEventArgs(object id)
		{
			Id = id;
		}

		public object Id { get; private set; }
		/// <summary>
		/// Filled by the LeRegistro handler; left null, the box ends with no record selected.
		/// </summary>
		public object Registro { get; set; }
	}

	public delegate void LeRegistroEventHandler(object sender, LeRegistroEventArgs e);

	/// <summary>
	/// A box that selects a record: by its typed text (ValidaTexto, on leaving the box), by its id
	/// (LeRegistro) or from a lookup of the records that F4 opens.
	/// </summary>
	public class F4TextBox : TextBox
	{
		/// <summary>
		/// Written only through RegistroSelecionado, so the text and the label follow it.
		/// </summary>
		private object registroSelecionado;

		public event ValidaTextoEventHandler ValidaTexto;
		public event F4EventHandler F4;
		public event LeRegistroEventHandler LeRegistro;
		/// <summary>The box is about to be shown.</summary>
		public event EventHandler Inicializa;

		/// <summary>Property of the record shown in the box.</summary>
		public string FormatoTexto { get; set; }
		/// <summary>Property of the record shown in DescricaoLabel.</summary>
		public string FormatoDescricao { get; set; }
		/// <summary>Property of the record that is its id.</summary>
		public string PropriedadeId { get; set; }
		public Label DescricaoLabel { get; set; }
		public bool GeneroMasculino { get; set; }
		public object[] ObjetosSelecionados { get; set; }

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public object RegistroSelecionado
		{
			get { return registroSelecionado; }
			set
			{
				// Stored first because Formata reads the field; null gives an empty text and
				// label.
				registroSelecionado = value;
				Text = Formata(FormatoTexto);
				if (DescricaoLabel != null)
					DescricaoLabel.Text = Formata(FormatoDescricao);
			}
		}

		/// <summary>Id of the selected record; null or 0 selects none.</summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public object IdRegistroSelecionado
		{
			get { return registroSelecionado == null ? null : Conversao.Valor(registroSelecionado, PropriedadeId); }
			set
			{
				LeRegistroEventArgs e = new LeRegistroEventArgs(value);
				// The id is compared as invariant text, so an int 0 gives "0" and skips the
				// handler; the handler is also skipped when none is subscribed, and then
				// e.Registro stays null and clears the selection.
				if (value != null && Convert.ToString(value, CultureInfo.InvariantCulture) != "0" && LeRegistro != null)
					LeRegistro(this, e);
				RegistroSelecionado = e.Registro;
			}
		}

		protected override void OnCreateControl()
		{
			base.OnCreateControl();
			// Runs only at run time, once, when the control is first created.
			if (!DesignMode && Inicializa != null)
				Inicializa(this, EventArgs.Empty);
		}

		protected override void OnValidating(CancelEventArgs e)
		{
			base.OnValidating(e);
			ValidaTextoEventArgs valida = new ValidaTextoEventArgs();
			if (ValidaTexto != null)
				ValidaTexto(this, valida);
			// Unhandled, a blank text clears the selection, and any other text is left as typed
			// with the selection unchanged.
			if (!valida.Handled)
			{
				if (Text.Trim().Length == 0)
					RegistroSelecionado = null;
			}
			else if (valida.Valido)
				RegistroSelecionado = valida.Registro;
			else
			{
				((BaseForm)FindForm()).MessageBox(valida.ErrorMessage);
				// Keeps focus in the box; the cast above needs the box to sit on a BaseForm.
				e.Cancel = true;
			}
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			if (e.KeyCode != Keys.F4)
				return;
			// The F4 handler fills title, columns and data source before the dialog is built.
			F4EventArgs f4 = new F4EventArgs();
			if (F4 != null)
				F4(this, f4);
			using (ListaForm consulta = new ListaForm(f4.NomeConsulta, f4.Columns, f4.DataSource, "Selecionar"))
			{
				// A dialog closed with no current row leaves Escolhido null and the selection
				// unchanged.
				if (consulta.ShowDialog(FindForm()) == DialogResult.OK && consulta.Escolhido != null)
					RegistroSelecionado = consulta.Escolhido;
			}
		}

		private string Formata(string propriedade)
		{
			// With no record, the text is empty whatever the path.
			return registroSelecionado == null ? "" : Convert.ToString(Conversao.Valor(registroSelecionado, propriedade));
		}
	}

	/// <summary>A dialog listing objects; its button closes it with the current row as Escolhido.</summary>
	public class ListaForm : BaseForm
	{
		private WKGrid grid = new WKGrid();

		public ListaForm(string titulo, WKGridColumnCollection columns, object dataSource, string textoBotao)
		{
			Text = titulo;
			Size = new System.Drawing.Size(500, 300);
			StartPosition = FormStartPosition.CenterParent;
			Button botao = new Button();
			botao.Text = textoBotao;
			botao.Dock = DockStyle.Bottom;
			botao.Click += delegate { Escolhe(); };
			grid.Dock = DockStyle.Fill;
			grid.Columns.AddRange(columns);
			grid.DataSource = dataSource;
			grid.Reload();
			grid.GridControl.CellDoubleClick += delegate { Escolhe(); };
			// Enter in the grid is marked handled and chooses the current row, like a double
			// click.
			grid.GridControl.KeyDown += delegate(object sender, KeyEventArgs e) { e.Handled = e.KeyCode == Keys.Enter; if (e.Handled) Escolhe(); };
			Controls.Add(grid);
			Controls.Add(botao);
			// Enter elsewhere in the form presses the button.
			AcceptButton = botao;
		}

		public WKGrid Grid
		{
			get { return grid; }
		}

		public object Escolhido { get; private set; }

		private void Escolhe()
		{
			if (grid.GridControl.CurrentRow != null)
				Escolhido = ((IList)grid.DataSource)[(int)grid.GridControl.CurrentRow.Tag];
			DialogResult = DialogResult.OK;
		}
	}

	public class OcorrenciaForm : ListaForm
	{
		/// <summary>
		/// Private: built only through MostraOcorrencias, whose OK button closes the list.
		/// </summary>
		private OcorrenciaForm(OcorrenciaCollection ocorrencias, WKGridColumnCollection columns)
			: base("Ocorrências", columns, ocorrencias, "OK")
		{
		}

		public static void MostraOcorrencias(OcorrenciaCollection ocorrencias, WKGridColumnCollection columns, IWin32Window owner)
		{
			// Disposed once the modal dialog returns.
			using (OcorrenciaForm form = new OcorrenciaForm(ocorrencias, columns))
				form.ShowDialog(owner);
		}
	}

	/// <summary>A masked box for a date, dd/MM/yyyy.</summary>
	public class DataTextBox : MaskedTextBox
	{
		public DataTextBox()
		{
			Mask = "00/00/0000";
		}

		/// <summary>The date typed; a zeroed (or incomplete) one gives DateTime.MinValue.</summary>
		[Browsable(false)]
		public DateTime Data
		{
			get
			{
				DateTime data;
				// Exact parse of the masked text: an all-zero date or an impossible one, such as
				// day 31 in month 02, fails and gives MinValue.
				return DateTime.TryParseExact(Text, "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out data) ? data : DateTime.MinValue;
			}
		}
	}
}
