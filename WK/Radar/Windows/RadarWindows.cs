/*
 * Windows Forms pieces of the product. RadarWinApp takes the company from the App.config setting
 * Empresa, checks that its data folder exists, and records it as the open company before building
 * the form. The text boxes resolve their company when read and fall back to that open one.
 * SituacaoTextBox links the F4 text box events to SituacaoBiz: Existe validates typed codes, Busca
 * feeds the F4 list, and Le loads a record by Id. TipoHorasComboBox lists the TipoHoras values
 * whose names are not filtered.
 */
using System;
using System.ComponentModel;
using System.Configuration;
using System.IO;
using System.Windows.Forms;
using WK.Radar.Biz;
using WK.Radar.Objetos;
using WK.Windows.Forms;

namespace WK.Radar.Windows
{
	/// <summary>A program of the product.</summary>
	public class RadarWinApp
	{
		public string Titulo { get; set; }
		public string Nome { get; set; }

		/// <summary>Opens the company that the setting Empresa names and runs the form on it.</summary>
		public void Run(Type formType)
		{
			Application.EnableVisualStyles();
			string empresa = ConfigurationManager.AppSettings["Empresa"];
			// The folder is looked for under RadarInstance.Modulo, so that must be set before Run.
			if (string.IsNullOrEmpty(empresa) || !Directory.Exists(RadarInstalacao.GetDiretorioDados(RadarInstance.Modulo, empresa)))
			{
				MessageBox.Show("Empresa não encontrada na instalação: " + empresa, Nome, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}
			// Set before the form is created, so controls and parameterless BaseBiz objects built
			// in its constructor see the company.
			RadarInstance.EmpresaAtual = empresa;
			// formType needs a public parameterless constructor.
			Form form = (Form)Activator.CreateInstance(formType);
			form.Text = Titulo;
			Application.Run(form);
		}
	}

	/// <summary>An F4TextBox on a company's records: the one given, else the open one.</summary>
	public class RadarF4TextBox : F4TextBox
	{
		private AbreEmpresaResult empresa;

		public RadarF4TextBox()
		{
		}

		public RadarF4TextBox(AbreEmpresaResult empresa)
		{
			this.empresa = empresa;
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public AbreEmpresaResult Empresa
		{
			// Resolved on every read, so a company opened after construction is still picked up.
			get { return empresa ?? RadarInstance.AbreEmpresaAtual(); }
			set { empresa = value; }
		}
	}

	/// <summary>Textbox de situação com suporte a F4</summary>
	public class SituacaoTextBox : RadarF4TextBox
	{
		private SituacaoBiz situacaoBiz;

		public SituacaoTextBox()
		{
			if (!DesignMode)
			{
				// Gets the company known at construction, possibly null; the Inicializa handler
				// below copies Empresa again.
				situacaoBiz = new SituacaoBiz(Empresa);
				ValidaTexto += new ValidaTextoEventHandler(OnValidaTexto);
				F4 += new F4EventHandler(OnF4);
				LeRegistro += new LeRegistroEventHandler(OnLeRegistro);
				Inicializa += delegate { situacaoBiz.Empresa = Empresa; };
				// These names match Situacao's fields.
				FormatoTexto = "Codigo";
				FormatoDescricao = "Descricao";
				PropriedadeId = "Id";
			}
		}

		private void OnF4(object sender, F4EventArgs e)
		{
			// The list is read from situacoes.xml on each F4.
			e.DataSource = situacaoBiz.Busca();
			e.NomeConsulta = "Consulta Situações";
			e.Columns.AddRange(new WKGridColumn[]{
				new WKGridColumn("Código", 40, Syncfusion.Windows.Forms.Grid.GridHorizontalAlignment.Right, "Codigo"),
				new WKGridColumn("Descrição", 200, "Descricao")});
		}

		private void OnValidaTexto(object sender, ValidaTextoEventArgs e)
		{
			// Blank text is left unhandled.
			if (Text.Trim().Length > 0)
			{
				ushort codigo;
				e.Handled = true;
				// "12" is looked up by Codigo through Existe; "abc" or "70000" fails to parse and
				// leaves Valido unset.
				if (ushort.TryParse(Text, out codigo))
				{
					e.Registro = situacaoBiz.Existe(codigo);
					e.Valido = e.Registro != null;
					e.ErrorMessage = "Situação inválida!";
				}
				else
					e.ErrorMessage = "O código da situação informado é inválido";
			}
		}

		private void OnLeRegistro(object sender, LeRegistroEventArgs e)
		{
			// Convert.ToUInt16 throws for an Id that is negative or above 65535.
			e.Registro = situacaoBiz.Le(Convert.ToUInt16(e.Id));
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ushort IdSituacao
		{
			// A null or DBNull Id becomes 0 through ParaType.
			get { return (ushort)Conversao.ParaType(IdRegistroSelecionado, typeof(ushort)); }
			set { IdRegistroSelecionado = value; }
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public SituacaoBiz SituacaoBiz
		{
			get { return situacaoBiz; }
		}
	}

	/// <summary>Chooses a TipoHoras, shown by its description.</summary>
	public class TipoHorasComboBox : ComboBox
	{
		private string[] filtro = new string[0];

		public TipoHorasComboBox()
		{
			Carrega();
		}

		/// <summary>Names of the TipoHoras values left out of the list.</summary>
		public string[] Filtro
		{
			get { return filtro; }
			set { filtro = value; Carrega(); }
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public TipoHoras TipoHorasSelecionado
		{
			// With no selection this reports Nenhum.
			get { return SelectedItem == null ? TipoHoras.Nenhum : ((Item)SelectedItem).Tipo; }
			set
			{
				// Cleared first, so a value that is filtered out of the list leaves nothing
				// selected.
				SelectedIndex = -1;
				foreach (Item item in Items)
				{
					if (item.Tipo == value)
						SelectedItem = item;
				}
			}
		}

		private void Carrega()
		{
			// Clearing the items drops the current selection, so setting Filtro loses the chosen
			// value.
			Items.Clear();
			foreach (TipoHoras tipo in Enum.GetValues(typeof(TipoHoras)))
			{
				// Filtering compares names: Filtro {"Nenhum"} leaves Normais and Noturnas.
				if (Array.IndexOf(filtro, tipo.ToString()) < 0)
					Items.Add(new Item(tipo));
			}
		}

		private class Item
		{
			public readonly TipoHoras Tipo;

			public Item(TipoHoras tipo)
			{
				Tipo = tipo;
			}

			public override string ToString()
			{
				// This is the text the combo shows for the item.
				return ((EnumDescricaoAttribute)typeof(TipoHoras).GetField(Tipo.ToString())
					.GetCustomAttributes(typeof(EnumDescricaoAttribute), false)[0]).Descricao;
			}
		}
	}
}
