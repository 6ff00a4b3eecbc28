using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;

using WK;
using WK.Radar;
using WK.Radar.Objetos;
using WK.Radar.Ponto.Biz;
using WK.Radar.Ponto.Objetos;
using WK.Windows.Forms;

namespace PNConv1
{
	/// <summary>
	/// Converts the binary files of the current company's Ponto data directory into REPs,
	/// programações, marcações and apurações, using the evento ponto to situação mappings entered
	/// in the grid. It then deletes the converted files.
	/// </summary>
	public class MainForm : RadarDataForm
	{
		#region Size Constants
		/// <summary>
		/// Record sizes in bytes. Every file read must be a multiple of its size, and the first
		/// record is skipped, so a 240-byte file of 24-byte records yields 9 records.
		/// </summary>
		private const int MARCACAO_APU_REGISTRO_LENGTH = 24;
		private const int MARCACAO_ORIG_REGISTRO_LENGTH = 24;
		private const int APURACAO_REGISTRO_LENGTH = 14;
		private const int EVPONTO_REGISTRO_LENGTH = 10;
		private const int PROGRAMACAO_REGISTRO_LENGTH = 50;
		private const int FUNCSEL_REGISTRO_LENGTH = 14;
		#endregion

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button converterButton;
		private WKGrid wkGrid1;
		private WKGridColumn codEvPontoGridColumn;
		private WKGridColumn descEvPontoGridColumn;
		private WKGridColumn codSituacaoGridColumn;
		private WKGridColumn descSituacaoGridColumn;
		private System.Windows.Forms.Label label1;
		private EventoPontoTextBox eventoPontoTextBox;
		private System.Windows.Forms.Label eventoPontoDescricaoLabel;
		private System.Windows.Forms.Label label2;
		private WK.Radar.Windows.SituacaoTextBox situacaoTextBox;
		private System.Windows.Forms.Label situacaoDescricaoLabel;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Button removerButton;
		private System.Windows.Forms.Button alterarButton;
		private System.Windows.Forms.Button adicionarButton;
		private ItensEditor mapeamentoItemEditor;
		private System.Windows.Forms.Label label3;
		private WK.Radar.Windows.TipoHorasComboBox tipoHorasComboBox;
        private System.Windows.Forms.Label label4;
        private WK.Windows.Forms.DataTextBox dataIniTextBox;
        private System.Windows.Forms.Label label5;
        private WK.Windows.Forms.DataTextBox dataFimTextBox;
		private RepBiz repBiz;
		private MarcacaoBiz marcacaoBiz;
		private CalculoBiz calculoBiz;
		private ApuracaoBiz apuracaoBiz;
		private ProgramacaoBiz programacaoBiz;
		private FuncionarioBiz funcionarioBiz;
		private List<ApuracaoParaGravacao> apuracoes = new List<ApuracaoParaGravacao>();
		private List<MapeamentoEvPonto> mapeamentos = new List<MapeamentoEvPonto>();
		private List<FuncionarioSelecao> selecoes = new List<FuncionarioSelecao>();
		private int diaInicio;
		private PeriodosEmpresarial periodosEmpresarial;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Código gerado pelo Designer do Windows Forms
		/// <summary>
		/// Método necessário para suporte ao Designer - não modifique 
		/// o conteúdo deste método com o editor de código.
		/// </summary>
		private void InitializeComponent()
		{
			this.converterButton = new System.Windows.Forms.Button();
			this.wkGrid1 = new WK.Windows.Forms.WKGrid();
			this.codEvPontoGridColumn = new WK.Windows.Forms.WKGridColumn();
			this.descEvPontoGridColumn = new WK.Windows.Forms.WKGridColumn();
			this.codSituacaoGridColumn = new WK.Windows.Forms.WKGridColumn();
			this.descSituacaoGridColumn = new WK.Windows.Forms.WKGridColumn();
			this.label1 = new System.Windows.Forms.Label();
			this.eventoPontoDescricaoLabel = new System.Windows.Forms.Label();
			this.eventoPontoTextBox = new EventoPontoTextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.situacaoTextBox = new WK.Radar.Windows.SituacaoTextBox();
			this.situacaoDescricaoLabel = new System.Windows.Forms.Label();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.tipoHorasComboBox = new WK.Radar.Windows.TipoHorasComboBox();
			this.removerButton = new System.Windows.Forms.Button();
			this.alterarButton = new System.Windows.Forms.Button();
			this.adicionarButton = new System.Windows.Forms.Button();
			this.label3 = new System.Windows.Forms.Label();
			this.mapeamentoItemEditor = new WK.Windows.Forms.ItensEditor();
			this.label4 = new System.Windows.Forms.Label();
			this.dataIniTextBox = new WK.Windows.Forms.DataTextBox();
			this.label5 = new System.Windows.Forms.Label();
			this.dataFimTextBox = new WK.Windows.Forms.DataTextBox();
			((System.ComponentModel.ISupportInitialize)(this.wkGrid1)).BeginInit();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// converterButton
			// 
			this.converterButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.converterButton.Location = new System.Drawing.Point(451, 384);
			this.converterButton.Name = "converterButton";
			this.converterButton.Size = new System.Drawing.Size(80, 23);
			this.converterButton.TabIndex = 5;
			this.converterButton.Text = "Converter";
			this.converterButton.UseVisualStyleBackColor = true;
			this.converterButton.Click += new System.EventHandler(this.converterButton_Click);
			// 
			// wkGrid1
			// 
			this.wkGrid1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.wkGrid1.Columns.AddRange(new WK.Windows.Forms.WKGridColumn[] {
																				  this.codEvPontoGridColumn,
																				  this.descEvPontoGridColumn,
																				  this.codSituacaoGridColumn,
																				  this.descSituacaoGridColumn});
			this.wkGrid1.Location = new System.Drawing.Point(6, 19);
			this.wkGrid1.Name = "wkGrid1";
			this.wkGrid1.Size = new System.Drawing.Size(507, 237);
			this.wkGrid1.TabIndex = 0;
			this.wkGrid1.LoadCellStyle += new WK.Windows.Forms.LoadCellStyleEventHandler(this.wkGrid1_LoadCellStyle);
			// 
			// codEvPontoGridColumn
			// 
			this.codEvPontoGridColumn.HorizontalAlignment = Syncfusion.Windows.Forms.Grid.GridHorizontalAlignment.Center;
			this.codEvPontoGridColumn.MappingName = null;
			this.codEvPontoGridColumn.Text = "Cód. Evento Ponto";
			// 
			// descEvPontoGridColumn
			// 
			this.descEvPontoGridColumn.MappingName = null;
			this.descEvPontoGridColumn.Text = "Evento Ponto";
			// 
			// codSituacaoGridColumn
			// 
			this.codSituacaoGridColumn.HorizontalAlignment = Syncfusion.Windows.Forms.Grid.GridHorizontalAlignment.Center;
			this.codSituacaoGridColumn.MappingName = null;
			this.codSituacaoGridColumn.Text = "Cód. Situação";
			// 
			// descSituacaoGridColumn
			// 
			this.descSituacaoGridColumn.MappingName = null;
			this.descSituacaoGridColumn.Text = "Situação";
			// 
			// label1
			// 
			this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(6, 265);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(75, 13);
			this.label1.TabIndex = 1;
			this.label1.Text = "Evento Ponto:";
			// 
			// eventoPontoDescricaoLabel
			// 
			this.eventoPontoDescricaoLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.eventoPontoDescricaoLabel.ForeColor = System.Drawing.SystemColors.ControlText;
			this.eventoPontoDescricaoLabel.Location = new System.Drawing.Point(173, 265);
			this.eventoPontoDescricaoLabel.Name = "eventoPontoDescricaoLabel";
			this.eventoPontoDescricaoLabel.Size = new System.Drawing.Size(340, 13);
			this.eventoPontoDescricaoLabel.TabIndex = 3;
			// 
			// eventoPontoTextBox
			// 
			this.eventoPontoTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.eventoPontoTextBox.DescricaoLabel = this.eventoPontoDescricaoLabel;
			this.eventoPontoTextBox.GeneroMasculino = true;
			this.eventoPontoTextBox.Location = new System.Drawing.Point(87, 262);
			this.eventoPontoTextBox.Name = "eventoPontoTextBox";
			this.eventoPontoTextBox.ObjetosSelecionados = null;
			this.eventoPontoTextBox.Size = new System.Drawing.Size(80, 20);
			this.eventoPontoTextBox.TabIndex = 2;
			// 
			// label2
			// 
			this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(6, 291);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(52, 13);
			this.label2.TabIndex = 4;
			this.label2.Text = "Situação:";
			// 
			// situacaoTextBox
			// 
			this.situacaoTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.situacaoTextBox.DescricaoLabel = this.situacaoDescricaoLabel;
			this.situacaoTextBox.GeneroMasculino = true;
			this.situacaoTextBox.Location = new System.Drawing.Point(87, 288);
			this.situacaoTextBox.Name = "situacaoTextBox";
			this.situacaoTextBox.ObjetosSelecionados = null;
			this.situacaoTextBox.Size = new System.Drawing.Size(80, 20);
			this.situacaoTextBox.TabIndex = 5;
			// 
			// situacaoDescricaoLabel
			// 
			this.situacaoDescricaoLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.situacaoDescricaoLabel.ForeColor = System.Drawing.SystemColors.ControlText;
			this.situacaoDescricaoLabel.Location = new System.Drawing.Point(173, 291);
			this.situacaoDescricaoLabel.Name = "situacaoDescricaoLabel";
			this.situacaoDescricaoLabel.Size = new System.Drawing.Size(340, 13);
			this.situacaoDescricaoLabel.TabIndex = 6;
			// 
			// groupBox1
			// 
			this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox1.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.tipoHorasComboBox,
																					this.removerButton,
																					this.alterarButton,
																					this.adicionarButton,
																					this.wkGrid1,
																					this.situacaoTextBox,
																					this.label1,
																					this.eventoPontoTextBox,
																					this.label3,
																					this.label2,
																					this.situacaoDescricaoLabel,
																					this.eventoPontoDescricaoLabel});
			this.groupBox1.Location = new System.Drawing.Point(12, 38);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(519, 340);
			this.groupBox1.TabIndex = 4;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Mapeamento";
			// 
			// tipoHorasComboBox
			// 
			this.tipoHorasComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.tipoHorasComboBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Append;
			this.tipoHorasComboBox.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
			this.tipoHorasComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.tipoHorasComboBox.Filtro = new string[0];
			this.tipoHorasComboBox.FormattingEnabled = true;
			this.tipoHorasComboBox.Location = new System.Drawing.Point(87, 313);
			this.tipoHorasComboBox.Name = "tipoHorasComboBox";
			this.tipoHorasComboBox.Size = new System.Drawing.Size(80, 21);
			this.tipoHorasComboBox.TabIndex = 8;
			// 
			// removerButton
			// 
			this.removerButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.removerButton.Location = new System.Drawing.Point(438, 311);
			this.removerButton.Name = "removerButton";
			this.removerButton.Size = new System.Drawing.Size(75, 23);
			this.removerButton.TabIndex = 11;
			this.removerButton.Text = "&Remover";
			this.removerButton.UseVisualStyleBackColor = true;
			// 
			// alterarButton
			// 
			this.alterarButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.alterarButton.Location = new System.Drawing.Point(357, 311);
			this.alterarButton.Name = "alterarButton";
			this.alterarButton.Size = new System.Drawing.Size(75, 23);
			this.alterarButton.TabIndex = 10;
			this.alterarButton.Text = "A&lterar";
			this.alterarButton.UseVisualStyleBackColor = true;
			// 
			// adicionarButton
			// 
			this.adicionarButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.adicionarButton.Location = new System.Drawing.Point(276, 311);
			this.adicionarButton.Name = "adicionarButton";
			this.adicionarButton.Size = new System.Drawing.Size(75, 23);
			this.adicionarButton.TabIndex = 9;
			this.adicionarButton.Text = "&Adicionar";
			this.adicionarButton.UseVisualStyleBackColor = true;
			// 
			// label3
			// 
			this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(6, 316);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(38, 13);
			this.label3.TabIndex = 7;
			this.label3.Text = "Horas:";
			// 
			// mapeamentoItemEditor
			// 
			this.mapeamentoItemEditor.AdicionarButton = this.adicionarButton;
			this.mapeamentoItemEditor.AlterarButton = this.alterarButton;
			this.mapeamentoItemEditor.Grid = this.wkGrid1;
			this.mapeamentoItemEditor.RemoverButton = this.removerButton;
			this.mapeamentoItemEditor.TipoDadoEdicao = null;
			this.mapeamentoItemEditor.Acao += new WK.Windows.Forms.ItensEditorEventHandler(this.mapeamentoItemEditor_Acao);
			// 
			// label4
			// 
			this.label4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(12, 15);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(48, 13);
			this.label4.TabIndex = 0;
			this.label4.Text = "Período:";
			// 
			// dataIniTextBox
			// 
			this.dataIniTextBox.Location = new System.Drawing.Point(66, 12);
			this.dataIniTextBox.Name = "dataIniTextBox";
			this.dataIniTextBox.Size = new System.Drawing.Size(80, 20);
			this.dataIniTextBox.TabIndex = 1;
			this.dataIniTextBox.Text = "00/00/0000";
			// 
			// label5
			// 
			this.label5.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(152, 15);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(13, 13);
			this.label5.TabIndex = 2;
			this.label5.Text = "à";
			// 
			// dataFimTextBox
			// 
			this.dataFimTextBox.Location = new System.Drawing.Point(171, 12);
			this.dataFimTextBox.Name = "dataFimTextBox";
			this.dataFimTextBox.Size = new System.Drawing.Size(80, 20);
			this.dataFimTextBox.TabIndex = 3;
			this.dataFimTextBox.Text = "00/00/0000";
			// 
			// MainForm
			// 
			this.AcceptButton = this.converterButton;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(543, 419);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.label5,
																		  this.dataFimTextBox,
																		  this.dataIniTextBox,
																		  this.groupBox1,
																		  this.converterButton,
																		  this.label4});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(363, 154);
			this.Name = "MainForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Load += new System.EventHandler(this.MainForm_Load);
			((System.ComponentModel.ISupportInitialize)(this.wkGrid1)).EndInit();
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		public MainForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			mapeamentoItemEditor.TipoDadoEdicao = typeof(MapeamentoEvPonto);
			mapeamentoItemEditor.OnInclusao();
		}

		private void MainForm_Load(object sender, System.EventArgs e)
		{
			// Loaded once here. converterButton_Click compares the chosen period against these
			// dates, so the form closes at once when either of them is missing.
			periodosEmpresarial = CalculoBiz.GetPeriodosEmpresarial();
			if (DateTimeHelper.EhDataZerada(periodosEmpresarial.DataInferiorMovimentacao)
				|| DateTimeHelper.EhDataZerada(periodosEmpresarial.DataSuperiorMovimentacao))
			{
				MessageBox("Período de movimentação do Radar Empresarial deve ser informado.");
				Close();
			}
		}

		public RepBiz RepBiz
		{
			get
			{
				if (repBiz == null)
				{
					repBiz = new RepBiz();
				}
				return repBiz;
			}
		}

		public MarcacaoBiz MarcacaoBiz
		{
			get
			{
				if (marcacaoBiz == null)
				{
					marcacaoBiz = new MarcacaoBiz();
				}
				return marcacaoBiz;
			}
		}

		public CalculoBiz CalculoBiz
		{
			get
			{
				if (calculoBiz == null)
				{
					calculoBiz = new CalculoBiz();
				}
				return calculoBiz;
			}
		}

		public ApuracaoBiz ApuracaoBiz
		{
			get
			{
				if (apuracaoBiz == null)
				{
					apuracaoBiz = new ApuracaoBiz();
				}
				return apuracaoBiz;
			}
		}

		public ProgramacaoBiz ProgramacaoBiz
		{
			get
			{
				if (programacaoBiz == null)
				{
					programacaoBiz = new ProgramacaoBiz();
				}
				return programacaoBiz;
			}
		}

		public FuncionarioBiz FuncionarioBiz
		{
			get
			{
				if (funcionarioBiz == null)
				{
					funcionarioBiz = new FuncionarioBiz();
				}
				return funcionarioBiz;
			}
		}

		/// <summary>
		/// Only IOException is swallowed. File.Delete still throws UnauthorizedAccessException, for
		/// instance on a read-only file, and that aborts the caller. A file that does not exist
		/// raises nothing.
		/// </summary>
		private void TryDeleteFile(string filePath)
		{
			try
			{
				File.Delete(filePath);
			}
			catch (IOException)
			{
				// Impede que a exceção seja propagada mesmo que o arquivo não tenha
				// sido excluído. O processo de conversão não falha se não houver
				// conseguido remover os arquivos obsoletos (para que seja possível
				// remover os arquivos bloqueados, por exemplo, se ainda estiverem
				// sendo utilizados pelo Ponto Eletrônico).
			}
		}

		/// <summary>
		/// Only IOException, which includes DirectoryNotFoundException, is swallowed.
		/// UnauthorizedAccessException still propagates.
		/// </summary>
		private void TryDeleteDirectory(string dirPath)
		{
			try
			{
				Directory.Delete(dirPath, true);
			}
			catch (IOException)
			{
				// Impede que a exceção seja propagada mesmo que o diretório não tenha
				// sido excluído. O processo de conversão não falha se não houver
				// conseguido remover os arquivos obsoletos (para que seja possível
				// remover os arquivos bloqueados, por exemplo, se ainda estiverem
				// sendo utilizados pelo Ponto Eletrônico).
			}
		}

		/// <summary>
		/// The checks run in order and stop at the first failure: both dates set, start not after
		/// end (equal dates pass), and the period inside the Radar Empresarial movement period.
		/// </summary>
		private void converterButton_Click(object sender, System.EventArgs e)
		{
			if (DateTimeHelper.EhDataZerada(dataIniTextBox.Data)
				|| DateTimeHelper.EhDataZerada(dataFimTextBox.Data))
			{
				MessageBox("Período deve ser informado.");
				return;
			}
			if (dataIniTextBox.Data > dataFimTextBox.Data)
			{
				MessageBox("Data final do período deve ser maior que a data inicial.");
				return;
			}
			if (dataIniTextBox.Data < periodosEmpresarial.DataInferiorMovimentacao)
			{
				MessageBox("Período inicial deve ser maior ou igual ao campo \"Mês Inicial\" do período de movimentação do Radar Empresarial.");
				return;
			}
			if (dataFimTextBox.Data > periodosEmpresarial.DataSuperiorMovimentacao)
			{
				MessageBox("Período final deve ser menor ou igual ao campo \"Mês Final\" do período de movimentação do Radar Empresarial.");
				return;
			}

			OcorrenciaCollection ocorrencias = new OcorrenciaCollection();
			// Exceptions from the conversion are not caught here; finally only restores the
			// cursor.
			try
			{
				Cursor = Cursors.WaitCursor;
				string localPN = RadarInstalacao.GetDiretorioDados(Modulo.Ponto, RadarInstance.EmpresaAtual);
				// diaInicio must be read before ConverteEventosPonto. GetApuracaoNaData uses it to
				// build calculation periods that do not exist yet.
				GetDataInicioPeriodoPonto(localPN);
				// This also rebuilds apuracoes, which ConverteEventosPonto fills. Any overlap
				// found skips the whole conversion and is listed instead.
				CarregaCalculosExistentes(ref ocorrencias);
				if (ocorrencias.Count == 0)
				{
					// Programações and REPs are saved as they are read, and marcações only after
					// eventos ponto, so a failure midway leaves some records saved. The old files
					// are deleted last, only after every write.
					ConverteProgramacoes(localPN);
					Marcacao[] marcacoes = ConverteBatidas(localPN);
					ConverteEventosPonto(localPN);
					MarcacaoBiz.Adiciona(marcacoes);
					GravaApuracoesGeradas();
					DeletaTudoPontoAntigo(localPN);
				}
			}
			finally
			{
				Cursor = Cursors.Default;
			}
			if (ocorrencias.Count > 0)
			{
				WKGridColumn[] cols = new WKGridColumn[] 
				{
					new WKGridColumn("Descrição", 350, "Message"),
					new WKGridColumn("Detalhe", 80, "DetalheMessage")
				};
				WK.Windows.Forms.OcorrenciaForm.MostraOcorrencias(ocorrencias,
					new WKGridColumnCollection(cols),
					this);
			}
			else
			{
				MessageBox("Conversão concluída com sucesso", MessageBoxIcon.Information);
				Close();
			}
		}

		/// <summary>
		/// Entries whose Calculo could not be saved in GetApuracaoNaData keep FuncionariosApurados
		/// null and are skipped.
		/// </summary>
		private void GravaApuracoesGeradas()
		{
			foreach (ApuracaoParaGravacao apuracao in this.apuracoes)
			{
				if (apuracao.Calculo.Id != 0 && apuracao.FuncionariosApurados != null)
				{
					ApuracaoBiz.Grava(apuracao.Calculo, apuracao.FuncionariosApurados, null);
				}
			}
		}

		/// <summary>
		/// Only generated folhas of the Radar Ponto types with both ponto dates set are kept. Each
		/// calculation is checked only against those kept before it, so every overlapping pair is
		/// reported once.
		/// </summary>
		private void CarregaCalculosExistentes(ref OcorrenciaCollection ocorrencias)
		{
			apuracoes = new List<ApuracaoParaGravacao>();
			CalculoFiltro filtro = new CalculoFiltro();
			filtro.TipoFolha = ApuracaoBiz.TiposFolhaRadarPonto;
			filtro.TipoFolhaGerada = TipoFolhaGerada.Gerada;
			foreach (Calculo calc in CalculoBiz.Busca(filtro))
			{
				if (calc.InicioPonto == DateTime.MinValue
					|| calc.FinalPonto == DateTime.MinValue)
				{
					continue;
				}
				ApuracaoParaGravacao gravacao = new ApuracaoParaGravacao();
				gravacao.Calculo = calc;
				gravacao.FuncionariosApurados = ApuracaoBiz.Le(calc.Id);
				// A calculation without a saved apuração starts with an empty list bound to its
				// Id, so events can be added to it.
				if (gravacao.FuncionariosApurados == null)
				{
					gravacao.FuncionariosApurados = new FuncionariosApuradosList();
					gravacao.FuncionariosApurados.IdCalculo = calc.Id;
				}

				foreach (ApuracaoParaGravacao anterior in apuracoes)
				{
					if (anterior.Calculo == calc)
					{
						continue;
					}
					if (DateTimeHelper.TemInterseccaoPeriodo(anterior.Calculo.InicioPonto,
							anterior.Calculo.FinalPonto,
							calc.InicioPonto,
							calc.FinalPonto))
					{
						ocorrencias.Add(new OcorrenciaException(
							"Cálculos com períodos ponto em comum. Os períodos devem ser corrigidos para efetuar a conversão.",
							String.Format("{0} ({1}) - {2} ({3})",
								anterior.Calculo.Competencia,
								anterior.Calculo.TipoFolha,
								calc.Competencia,
								calc.TipoFolha)
							));
					}
				}
				apuracoes.Add(gravacao);
			}
		}

		/// <summary>
		/// Without the file, diaInicio keeps its current value, which is 0 on the first conversion.
		/// </summary>
		private void GetDataInicioPeriodoPonto(string localPN)
		{
			string propsFilePath = localPN + "PNProp.dat";
			if (File.Exists(propsFilePath))
			{
				using (BinaryReader readerProps = new BinaryReader(File.Open(propsFilePath, FileMode.Open, FileAccess.Read, FileShare.Read)))
				{
					readerProps.ReadBytes(276);
					diaInicio = readerProps.ReadUInt16();
				}
			}
		}

		/// <summary>
		/// Apuradas come first, sorted by employee and time. An original marcação is added only
		/// when no apurada has the same employee and Data, and the originals are appended unsorted
		/// after them.
		/// </summary>
		private Marcacao[] ConverteBatidas(string localPN)
		{
			IComparer<Marcacao> comparer = new MarcacaoComparer();
			List<Marcacao> marcacoes = new List<Marcacao>();
			string dirApu = localPN + @"Apuracao\";
			// The Apuracao and Batidas directories must exist; Directory.GetFiles throws otherwise
			// and nothing in this form catches it.
			string[] fpathsApu = Directory.GetFiles(dirApu, @"ABT*.dat");
			foreach (string fpathApu in fpathsApu)
			{
				string fnameApu = Path.GetFileNameWithoutExtension(fpathApu);
				// The date number follows the three-letter prefix. A suffix that is not a number
				// in the UInt16 range makes Parse throw and stops the conversion.
				ushort dataEx = UInt16.Parse(fnameApu.Substring(3));
				DateTime data = Conversao.DataExParaDateTime(dataEx);

				if (!DateTimeHelper.DataNoPeriodo(data, dataIniTextBox.Data, dataFimTextBox.Data))
				{
					continue;
				}

				using (BinaryReader readerBatApu = new BinaryReader(File.Open(fpathApu, FileMode.Open, FileAccess.Read, FileShare.Read)))
				{
					if (readerBatApu.BaseStream.Length % MARCACAO_APU_REGISTRO_LENGTH != 0)
					{
						throw new WKBizException(String.Format("Arquivo de marcações apuradas com tamanho inválido: {0}",
							fpathApu));
					}
					int nRegFiles = (int)(readerBatApu.BaseStream.Length / MARCACAO_APU_REGISTRO_LENGTH) - 1;
					readerBatApu.ReadBytes(MARCACAO_APU_REGISTRO_LENGTH);

					marcacoes.AddRange(ConverteArquivoBatidasApu(localPN, dataEx, data, nRegFiles, readerBatApu));
				}
			}
			marcacoes.Sort(comparer);

			List<Marcacao> marcacoesOrig = new List<Marcacao>();
			string dirBat = localPN + @"Batidas\";
			string[] fpathsBat = Directory.GetFiles(dirBat, @"C*.dat");
			foreach (string fpathBat in fpathsBat)
			{
				string fnameBat = Path.GetFileNameWithoutExtension(fpathBat);
				ushort dataEx = UInt16.Parse(fnameBat.Substring(1));
				DateTime data = Conversao.DataExParaDateTime(dataEx);

				if (!DateTimeHelper.DataNoPeriodo(data, dataIniTextBox.Data, dataFimTextBox.Data))
				{
					continue;
				}

				using (BinaryReader readerBat = new BinaryReader(File.Open(fpathBat, FileMode.Open, FileAccess.Read, FileShare.Read)))
				{
					if (readerBat.BaseStream.Length % MARCACAO_ORIG_REGISTRO_LENGTH != 0)
					{
						throw new WKBizException(String.Format("Arquivo de marcações originais com tamanho inválido: {0}",
							fpathBat));
					}
					int nRegFiles = (int)(readerBat.BaseStream.Length / MARCACAO_ORIG_REGISTRO_LENGTH) - 1;
					readerBat.ReadBytes(MARCACAO_ORIG_REGISTRO_LENGTH);

					IList<Marcacao> marcacoesDoArquivo = ConverteArquivoBatidasOrig(localPN, dataEx, data, nRegFiles, readerBat);
					foreach (Marcacao marc in marcacoesDoArquivo)
					{
						// BinarySearch is valid only because marcacoes was sorted with this same
						// comparer. The originals are held apart until the end so the list stays
						// sorted while it is searched.
						if (marcacoes.BinarySearch(marc, comparer) < 0)
						{
							marcacoesOrig.Add(marc);
						}
					}
				}
			}
			marcacoes.AddRange(marcacoesOrig);

			return marcacoes.ToArray();
		}

		/// <summary>
		/// Selections must be loaded first, because GetFuncionariosProg reads selecoes for each
		/// programação record.
		/// </summary>
		private void ConverteProgramacoes(string localPN)
		{
			this.CarregaFuncionariosSelecao(localPN);
			string fpath = localPN + "PNProg.dat";
			if (File.Exists(fpath))
			{
				using (BinaryReader readerProg = new BinaryReader(File.Open(fpath, FileMode.Open, FileAccess.Read, FileShare.Read)))
				{
					if (readerProg.BaseStream.Length % PROGRAMACAO_REGISTRO_LENGTH != 0)
					{
						throw new WKBizException(String.Format("Arquivo de programações com tamanho inválido: {0}", fpath));
					}
					int nRegFiles = (int)(readerProg.BaseStream.Length / PROGRAMACAO_REGISTRO_LENGTH) - 1;
					readerProg.ReadBytes(PROGRAMACAO_REGISTRO_LENGTH);

					ConverteArquivoProgramacao(localPN, nRegFiles, readerProg);
				}
			}
		}

		/// <summary>
		/// Takes bits 8 to 10 and adds one. 0x0000 gives 1, Escala; 0x0100 gives 2, Horario; any
		/// other value gives Nenhum.
		/// </summary>
		private TipoProgramacao GetTipo(ushort iCaract)
		{
			int flags = iCaract & 0x0700;
			flags >>= 8;
			flags++;	// padrão = 0; 1, EVENTO 
			
			switch (flags)
			{
				case 1: return TipoProgramacao.Escala;
				case 2: return TipoProgramacao.Horario;
			}
			return TipoProgramacao.Nenhum;
		}

		/// <summary>
		/// Builds a 16-digit number: lCodRel right-aligned in 10 zero-padded digits, then
		/// iNrComponente in 6. Code 7 with component 1 gives "0000000007000001", that is 7000001. A
		/// code longer than 10 digits keeps only its first 10.
		/// </summary>
		private double GeraIndiceSelecao(ulong lCodRel, ushort iNrComponente)
		{
			char[] chars = new char[17];
			string cod = Conversao.ParaString(lCodRel);
			int l = cod.Length;
			int pos = 0;
			for (int i =0; i<=9; i++)
			{
				if (i > (9 - l))
				{
					chars[i] = cod[pos++];
				}
				else
				{
					chars[i] = '0';
				}
			}
			cod = Conversao.ParaString(iNrComponente);
			l = cod.Length;
			pos = 0;
			for (int i = 10; i<=15; i++)
			{
				if (i > (15 - l))
				{
					chars[i] = cod[pos++];
				}
				else
				{
					chars[i] = '0';
				}
			}
			chars[16] = '\0';
			return Conversao.ParaDouble(new String(chars),0.0);
		}

		private void CarregaFuncionariosSelecao(string localPN)
		{
			string fpath = localPN + @"PNSelFu.dat";
			selecoes.Clear();
			if (File.Exists(fpath))
			{
				using (BinaryReader readerSelFunc = new BinaryReader(File.Open(fpath, FileMode.Open, FileAccess.Read, FileShare.Read)))
				{
					if (readerSelFunc.BaseStream.Length % FUNCSEL_REGISTRO_LENGTH != 0)
					{
						throw new WKBizException(String.Format("Arquivo de seleção de funcionários com tamanho inválido: {0}", fpath));
					}
					int nRegFiles = (int)(readerSelFunc.BaseStream.Length / FUNCSEL_REGISTRO_LENGTH) - 1;
					readerSelFunc.ReadBytes(FUNCSEL_REGISTRO_LENGTH);

					// The reads per record must add up to FUNCSEL_REGISTRO_LENGTH: 8 + 4 + 2 = 14.
					for (int i=0; i<nRegFiles; i++)
					{
						FuncionarioSelecao selecao = new FuncionarioSelecao();
						selecao.Selecao = readerSelFunc.ReadDouble();
						// Employee ids read from these files get +1, as in the marcação and
						// apuração readers.
						selecao.IdFunc = readerSelFunc.ReadUInt32() + 1;
						ushort flags = readerSelFunc.ReadUInt16();
						if ((flags & 0x4000) != 0x4000)
						{
							selecoes.Add(selecao);
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns every employee whose selection equals the index for this code with component 1.
		/// The comparison is exact equality on doubles built by GeraIndiceSelecao.
		/// </summary>
		private ulong[] GetFuncionariosProg(ulong indice)
		{
			List<ulong> idsFunc = new List<ulong>();
			double iSelecao = this.GeraIndiceSelecao(indice, 1);
			foreach(FuncionarioSelecao func in selecoes)
			{
				if (func.Selecao == iSelecao)
				{
					idsFunc.Add(func.IdFunc);
				}
			}
			return idsFunc.ToArray();
		}

		/// <summary>
		/// Each record reads 4 + 30 + 8 × 2 = 50 bytes, matching PROGRAMACAO_REGISTRO_LENGTH.
		/// Records with bit 0 of iCaract set, or with no known type, are skipped. Otherwise one
		/// Programacao is saved per selected employee.
		/// </summary>
		private void ConverteArquivoProgramacao(string localPN, int registros, BinaryReader readerProg)
		{
			for (int i = 0; i < registros; i++)
			{
				readerProg.ReadUInt32();					// iNumPis
				readerProg.ReadBytes(30);				// szEndFile, szPai, szMae;
				ushort DatMarcInicio = readerProg.ReadUInt16();	// iDatMarcInicio
				ushort DatMarcFim = readerProg.ReadUInt16();		// iDatMarcFim
				readerProg.ReadUInt16();					// iVariavel1
				readerProg.ReadUInt16();					// iVariavel2
				ushort iCaract = readerProg.ReadUInt16();// iCaract
				ushort nHorario = readerProg.ReadUInt16();// nHorario
				readerProg.ReadUInt16();					// nComponente, NumScp
				readerProg.ReadUInt16();					// iStart

				if ((iCaract & 0x0001) == 1)
				{
					continue;
				}
				TipoProgramacao tipo = this.GetTipo(iCaract);
				if (tipo == TipoProgramacao.Nenhum)
				{
					continue;
				}

				// i + 1 numbers the records from 1 after the skipped first one, and that number is
				// the code matched against the selections.
				foreach(ulong iFunc in this.GetFuncionariosProg((ulong)(i+1)))
				{
					uint idFunc = (uint)iFunc;

					Programacao programacao = new Programacao();
					programacao.IdFuncionario = idFunc;
					programacao.DataInicial = Conversao.DataExParaDateTime(DatMarcInicio);
					programacao.DataFinal = Conversao.DataExParaDateTime(DatMarcFim);
					programacao.Tipo = tipo;
					if (programacao.Tipo == TipoProgramacao.Escala)
					{
						// Escala ids are nHorario + 1, while Horario keeps nHorario.
						// Convert.ToUInt16 throws OverflowException when nHorario is 65535.
						programacao.IdEscala = Convert.ToUInt16(nHorario + 1);
					}
					else
					{
						programacao.IdHorario = nHorario;
					}
					ProgramacaoBiz.Grava(ref programacao);
				}
			}
		}

		/// <summary>
		/// Each record reads 8 + 4 + 4 + 2 + 2 + 4 = 24 bytes. Records flagged 0x0800 become
		/// Cartao, or are dropped when idOrig is 0 or hora is 3600 or more. Either bit of 0x0410
		/// makes Adicional, and everything else is Apurada. Records whose employee resolves to 0
		/// are dropped.
		/// </summary>
		private List<Marcacao> ConverteArquivoBatidasApu(string localPN, ushort dataEx, DateTime data, int registros, BinaryReader readerBat)
		{
			List<Marcacao> marcacoes = new List<Marcacao>(registros);
			for (int i = 0; i < registros; i++)
			{
				ulong nRep = readerBat.ReadUInt64();	// NRep, nNumberEx;
				uint id = readerBat.ReadUInt32();		// id_Func
				uint idOrig = readerBat.ReadUInt32();	// id_Orig
				ushort hora = readerBat.ReadUInt16();	// dt_Marc
				ushort iCaract = readerBat.ReadUInt16();// iCaract
				readerBat.ReadUInt32();					// iStart
				
				Marcacao marcacao = new Marcacao();
				
				if ((iCaract & 0x0800) == 0x0800)		// Cartão (offline)
				{
					if (idOrig == 0 || hora >= 3600)	// É o nulo
					{
						continue;
					}
					marcacao.Tipo = TipoMarcacao.Cartao;
				}
				else if ((iCaract & 0x0410) != 0)		// Coleta de adicionais
				{
					marcacao.Tipo = TipoMarcacao.Adicional;
				}
				else
				{
					marcacao.Tipo = TipoMarcacao.Apurada;
				}
				uint idFunc = this.GetIdFuncFromIdApu(localPN, dataEx, id);
				if (idFunc != 0)
				{
					// hora holds hours and minutes as HHMM: 1345 adds 13 hours and 45 minutes to
					// the day.
					marcacao.Data = data.AddHours(hora / 100).AddMinutes(hora % 100);
					marcacao.IdFuncionario = idFunc;
					// This may save a new Rep while the files are still being read.
					marcacao.IdRep = GetIdRep(nRep);
					marcacoes.Add(marcacao);
				}
			}
			return marcacoes;
		}

		/// <summary>
		/// Each record reads 8 + 4 + 2 + 2 + 2 + 6 = 24 bytes. Every original becomes Cartao and is
		/// kept without checking its employee.
		/// </summary>
		private List<Marcacao> ConverteArquivoBatidasOrig(string localPN, ushort dataEx, DateTime data, int registros, BinaryReader readerBat)
		{
			List<Marcacao> marcacoes = new List<Marcacao>(registros);
			for (int i = 0; i < registros; i++)
			{
				ulong nRep = readerBat.ReadUInt64();	// NRep, nNumberEx;
				uint idFunc = readerBat.ReadUInt32() + 1;// id_Func
				readerBat.ReadUInt16();					// dt_Orig, id_Orig
				ushort hora = readerBat.ReadUInt16();	// dt_Marc
				readerBat.ReadUInt16();					// iCaract
				readerBat.ReadBytes(6);					// szFilter processado(2) e tipo(4)

				Marcacao marcacao = new Marcacao();
				marcacao.Tipo = TipoMarcacao.Cartao;
				marcacao.Data = data.AddHours(hora / 100).AddMinutes(hora % 100);
				marcacao.IdFuncionario = idFunc;
				marcacao.IdRep = GetIdRep(nRep);
				marcacoes.Add(marcacao);
			}
			return marcacoes;
		}

		/// <summary>
		/// Zero maps to 0 without a lookup. Each call queries RepBiz: the first Rep with that
		/// number is used, or a new one is saved with a suggested code.
		/// </summary>
		private ushort GetIdRep(ulong numeroFabricacao)
		{
			if (numeroFabricacao == 0)		// Nulo
			{
				return 0;
			}
			RepFiltro filtro = new RepFiltro();
			filtro.NumeroFabricacao = numeroFabricacao;
			Rep[] reps = this.RepBiz.Busca(filtro);
			if (reps.Length > 0)
			{
				// Utiliza um REP que já exista cadastrado
				return reps[0].Id;
			}
			else
			{
				// Cadastra um novo REP para as marcações
				Rep rep = new Rep();
				rep.Codigo = this.RepBiz.SugereNovoCodigo();
				rep.Descricao = "REP cadastrado automaticamente na conversão de marcações";
				rep.NumeroFabricacao = numeroFabricacao;
				this.RepBiz.Grava(ref rep);
				return rep.Id;
			}
		}

		private void ConverteEventosPonto(string localPN)
		{
			string dirApu = localPN + @"Apuracao\";
			// "ASt" has three letters, the same prefix length TryDeleteDiasNoPeriodo uses for the
			// Apuracao directory.
			string[] filesApu = Directory.GetFiles(dirApu, @"ASt*.dat");
			foreach (string fileApu in filesApu)
			{
				string fnameApu = Path.GetFileNameWithoutExtension(fileApu);
				ushort dataEx = UInt16.Parse(fnameApu.Substring(3));
				DateTime data = Conversao.DataExParaDateTime(dataEx);

				if (!DateTimeHelper.DataNoPeriodo(data, dataIniTextBox.Data, dataFimTextBox.Data))
				{
					continue;
				}

				using (BinaryReader readerEvPN = new BinaryReader(File.Open(fileApu, FileMode.Open, FileAccess.Read, FileShare.Read)))
				{
					if (readerEvPN.BaseStream.Length % EVPONTO_REGISTRO_LENGTH != 0)
					{
						throw new WKBizException(String.Format("Arquivo de eventos ponto com tamanho inválido: {0}",
							fileApu));
					}
					int nRegs = (int)(readerEvPN.BaseStream.Length / EVPONTO_REGISTRO_LENGTH) - 1;
					readerEvPN.ReadBytes(EVPONTO_REGISTRO_LENGTH);

					ConverteArquivoEventosPonto(localPN, dataEx, data, nRegs, readerEvPN);
				}
			}
		}

		/// <summary>
		/// Each record reads 4 + 2 + 2 + 2 = 10 bytes. A record is skipped when it is flagged
		/// 0x0800, when its event has no mapping, or when no employee, saved employee or apurated
		/// day is found. Hours for a situação already on the day are added to it, so several events
		/// mapped to one situação accumulate.
		/// </summary>
		private void ConverteArquivoEventosPonto(string localPN, ushort dataEx, DateTime data, int registros, BinaryReader readerEvPN)
		{
			for (int j = 0; j < registros; j++)
			{
				uint idApuracao = readerEvPN.ReadUInt32();
				ushort idEvento = readerEvPN.ReadUInt16();
				ushort hora = readerEvPN.ReadUInt16();
				ushort iCaract = readerEvPN.ReadUInt16();

				if ((iCaract & 0x0800) == 0x0800)		// Cartão
				{
					continue;
				}

				MapeamentoEvPonto mapa = this.GetIdSituacaoParaIdEvPonto(idEvento);
				if (mapa == null)
				{
					continue;
				}
				uint idFunc = this.GetIdFuncFromIdApu(localPN, dataEx, idApuracao);
				if (idFunc == 0)
				{
					continue;
				}
				FuncionarioSimplificado funcionario = FuncionarioBiz.LeSimplificado(idFunc);
				if (funcionario == null)
				{
					continue;
				}
				DiaApurado apuracaoNaData = this.GetApuracaoNaData(data, idFunc);
				if (apuracaoNaData == null)
				{
					continue;
				}

				bool encontrouSituacao = false;
				// A stored 230 gives 2 hours 30 minutes.
				Hora horaEvento = new Hora(hora / 100, hora % 100, 0);
				foreach (SituacaoApurada situacaoApurada in apuracaoNaData.SituacoesApuradas)
				{
					if (situacaoApurada.IdSituacao == mapa.IdSituacao)
					{
						if (mapa.TipoHoras == TipoHoras.Normais)
						{
							situacaoApurada.Horas.HorasDiurnas += horaEvento;
						}
						else
						{
							situacaoApurada.Horas.HorasNoturnasAjustadas += horaEvento;
						}
						encontrouSituacao = true;
						break;
					}
				}

				if (!encontrouSituacao)
				{
					SituacaoApurada situacaoApurada = new SituacaoApurada();
					situacaoApurada.IdSituacao = mapa.IdSituacao;
					if (mapa.TipoHoras == TipoHoras.Normais)
					{
						situacaoApurada.Horas.HorasDiurnas = horaEvento;
					}
					else
					{
						situacaoApurada.Horas.HorasNoturnasAjustadas = horaEvento;
					}
					apuracaoNaData.SituacoesApuradas.Add(situacaoApurada);
				}
			}
		}

		/// <summary>
		/// Opens Apu{dataEx}.DAT on every call. Id 0, or an id whose 14-byte record does not fit in
		/// the file, gives 0: id 3 reads at offset 42 and needs at least 56 bytes. Any IOException,
		/// including a missing file, becomes a WKBizException.
		/// </summary>
		private uint GetIdFuncFromIdApu(string localPN, ushort dataEx, uint idApu)
		{
			if (idApu == 0)		// 0 = funcionário nulo
			{
				return 0;
			}

			string filePath = String.Format(@"{0}Apuracao\Apu{1}.DAT", localPN, dataEx);
			uint idFunc;
			ushort iCaract;
			try
			{
				using (BinaryReader readerApu = new BinaryReader(File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.Read)))
				{
					if ((APURACAO_REGISTRO_LENGTH * (idApu+1)) > readerApu.BaseStream.Length)
					{
						return 0;
					}
					readerApu.BaseStream.Seek(APURACAO_REGISTRO_LENGTH * idApu, SeekOrigin.Begin);
					idFunc = readerApu.ReadUInt32() + 1;
					iCaract = readerApu.ReadUInt16();
				}
			}
			catch (IOException ex)
			{
				throw new WKBizException(String.Format("Não foi possível ler o arquivo de apuração: {0}", filePath), ex);
			}

			if ((iCaract & 0x0800) == 0x0800)	// Nulo (cartão)
			{
				return 0;
			}
			return idFunc;
		}

		private MapeamentoEvPonto GetIdSituacaoParaIdEvPonto(ushort idEventoPonto)
		{
			// Find returns the first match, so when an evento ponto is mapped more than once only
			// its first mapping is used.
			return mapeamentos.Find(delegate(MapeamentoEvPonto map) { return map.IdEventoPonto == idEventoPonto; });
		}

		/// <summary>
		/// Uses the first calculation whose ponto period holds the date. Without one, a one-month
		/// period is built from diaInicio in the date's month, moved a month back if it would start
		/// after the date. With DataInicial as the first of the month, diaInicio 16 and 10 March
		/// give 16 February to 15 March, and the competência follows the final date.
		/// </summary>
		private DiaApurado GetApuracaoNaData(DateTime data, uint idFunc)
		{
			ApuracaoParaGravacao apuracaoParaGravacao = null;
			foreach (ApuracaoParaGravacao apuracao in this.apuracoes)
			{
				if (DateTimeHelper.DataHoraNoPeriodo(data, apuracao.Calculo.InicioPonto, apuracao.Calculo.FinalPonto))
				{
					apuracaoParaGravacao = apuracao;
					break;
				}
			}
			if (apuracaoParaGravacao == null)
			{
				DateTime inicioPonto = new MesAno(data).DataInicial.AddDays(this.diaInicio - 1);
				if (inicioPonto > data)
				{
					inicioPonto = inicioPonto.AddMonths(-1);
				}
				DateTime finalPonto = inicioPonto.AddMonths(1).AddDays(-1);
				Calculo calc = new Calculo();
				calc.InicioPonto = inicioPonto;
				calc.FinalPonto = finalPonto;
				calc.Competencia = new Competencia(finalPonto);
				calc.CompetenciaCalculo = calc.Competencia;
				calc.InicioFolha = calc.Competencia.DataInicial;
				calc.FinalFolha = calc.Competencia.DataFinal;
				calc.Pagamento = calc.FinalFolha;
				calc.TipoFolha = TipoFolha.Varias;
				apuracaoParaGravacao = new ApuracaoParaGravacao();
				apuracaoParaGravacao.Calculo = calc;
				// Added before saving. If GravaSimplificado rejects it, the entry keeps
				// FuncionariosApurados null, so later dates in that period return null here and
				// GravaApuracoesGeradas skips it.
				apuracoes.Add(apuracaoParaGravacao);

				try
				{
					this.CalculoBiz.GravaSimplificado(ref calc);
					apuracaoParaGravacao.FuncionariosApurados = new FuncionariosApuradosList();
					apuracaoParaGravacao.FuncionariosApurados.IdCalculo = calc.Id;
				}
				catch (WKConsistenciaException)
				{
					// catch para ignorar erro caso já exista um cálculo para o mesmo período
				}
			}
			if (apuracaoParaGravacao.FuncionariosApurados == null)
			{
				return null;
			}

			// Each employee is listed once in FuncionariosApuracao.
			if (!apuracaoParaGravacao.Calculo.FuncionariosApuracao.Contains(idFunc))
			{
				apuracaoParaGravacao.Calculo.FuncionariosApuracao.Add(idFunc);
			}

			FuncionarioApurado funcionarioApurado = apuracaoParaGravacao.FuncionariosApurados.GetFuncionarioApurado(idFunc);
			if (funcionarioApurado == null)
			{
				funcionarioApurado = new FuncionarioApurado();
				funcionarioApurado.IdFuncionario = idFunc;
				// The first time an employee appears, one DiaApurado is created for every day of
				// the ponto period, both ends included.
				for (DateTime funcData = apuracaoParaGravacao.Calculo.InicioPonto;
						funcData <= apuracaoParaGravacao.Calculo.FinalPonto;
						funcData = funcData.AddDays(1))
				{
					DiaApurado dia = new DiaApurado();
					dia.Data = funcData;
					funcionarioApurado.DiasApurados.Add(dia);
				}
				apuracaoParaGravacao.FuncionariosApurados.Add(funcionarioApurado);
			}

			// Needs an exact DateTime match; a date outside the days created gives null.
			return funcionarioApurado.DiasApurados.Find(delegate(DiaApurado dia) { return dia.Data == data; });
		}

		/// <summary>
		/// PNProp.dat and files starting with "marcacoes" are kept. Failed deletions are ignored,
		/// so the conversion still reports success.
		/// </summary>
		private void DeletaTudoPontoAntigo(string localPN)
		{
			// Deleta arquivos e diretórios existentes:
			string[] files = Directory.GetFiles(localPN, "*.dat");
			foreach (string file in files)
			{
				string fileName = Path.GetFileName(file);
				if (fileName.Equals("PNProp.dat", StringComparison.CurrentCultureIgnoreCase)
					|| fileName.StartsWith("marcacoes", StringComparison.CurrentCultureIgnoreCase))
				{
					continue;
				}
				TryDeleteFile(file);
			}
			TryDeleteFile(localPN + @"EvFolha.xml");
			TryDeleteFile(localPN + @"evPonto.xml");
			// Prefix lengths match the names read above: "ABT", "ASt" and "Apu" in Apuracao, "C"
			// in Batidas.
			TryDeleteDiasNoPeriodo(localPN + @"Apuracao", 3);
			TryDeleteDiasNoPeriodo(localPN + @"Batidas", 1);
		}

		/// <summary>
		/// Exclui os arquivos de dias do período convertido (nome: prefixo e data) e os demais;
		/// os de dias fora do período não foram convertidos e ficam, com o diretório.
		/// </summary>
		private void TryDeleteDiasNoPeriodo(string dirPath, int tamanhoPrefixo)
		{
			bool manteveDia = false;
			foreach (string file in Directory.GetFiles(dirPath))
			{
				string fileName = Path.GetFileNameWithoutExtension(file);
				ushort dataEx;
				if (fileName.Length > tamanhoPrefixo && UInt16.TryParse(fileName.Substring(tamanhoPrefixo), out dataEx)
					&& !DateTimeHelper.DataNoPeriodo(Conversao.DataExParaDateTime(dataEx), dataIniTextBox.Data, dataFimTextBox.Data))
				{
					manteveDia = true;
				}
				else
				{
					TryDeleteFile(file);
				}
			}
			if (!manteveDia)
			{
				TryDeleteDirectory(dirPath);
			}
		}

		private void wkGrid1_LoadCellStyle(object sender, LoadCellStyleEventArgs e)
		{
			MapeamentoEvPonto mapeamento = (MapeamentoEvPonto)e.DataSource;
			if (e.Column == codEvPontoGridColumn)
			{
				EventoPonto ev = this.eventoPontoTextBox.EventoPontoBiz.Le(mapeamento.IdEventoPonto);
				e.Style.Text = ev.Codigo.ToString();
			}
			else if (e.Column == descEvPontoGridColumn)
			{
				EventoPonto ev = this.eventoPontoTextBox.EventoPontoBiz.Le(mapeamento.IdEventoPonto);
				e.Style.Text = ev.Descricao;
			}
			else if (e.Column == codSituacaoGridColumn)
			{
				Situacao sit = this.situacaoTextBox.SituacaoBiz.Le(mapeamento.IdSituacao);
				e.Style.Text = sit.Codigo.ToString();
			}
			else if (e.Column == descSituacaoGridColumn)
			{
				Situacao sit = this.situacaoTextBox.SituacaoBiz.Le(mapeamento.IdSituacao);
				e.Style.Text = sit.Descricao;
			}
		}

		/// <summary>
		/// EmEdicao fills the fields from the item, and ParaEdicao copies them back. Inclusão and
		/// alteração require all three values; a failed check shows its message and leaves the list
		/// unchanged.
		/// </summary>
		private void mapeamentoItemEditor_Acao(object source, ItensEditorEventArgs e)
		{
			MapeamentoEvPonto mapeamento = (MapeamentoEvPonto)e.ObjetoEmEdicao;
			switch (e.Acao)
			{
				case TipoAcaoItensEditor.EmEdicao:
					this.eventoPontoTextBox.IdEvento = mapeamento.IdEventoPonto;
					this.situacaoTextBox.IdSituacao = mapeamento.IdSituacao;
					this.tipoHorasComboBox.TipoHorasSelecionado = mapeamento.TipoHoras;
					if (e.ControleOrigem is Button)
					{
						// Coloca o foco no campo de evento ponto caso a edição
						// tenha sido iniciada por um botão
						((DataForm)FindForm()).SetFocusIn(eventoPontoTextBox);
					}
					break;
				case TipoAcaoItensEditor.ParaEdicao:
					mapeamento.IdEventoPonto = this.eventoPontoTextBox.IdEvento;
					mapeamento.IdSituacao = this.situacaoTextBox.IdSituacao;
					mapeamento.TipoHoras = this.tipoHorasComboBox.TipoHorasSelecionado;
					break;
				case TipoAcaoItensEditor.Inclusao:
				case TipoAcaoItensEditor.Alteracao:
					try
					{
						if (mapeamento.IdEventoPonto == 0)
						{
							throw new WKConsistenciaException("Evento ponto deve ser informado.");
						}
						if (mapeamento.IdSituacao == 0)
						{
							throw new WKConsistenciaException("Situação deve ser informada.");
						}
						if (mapeamento.TipoHoras == TipoHoras.Nenhum)
						{
							throw new WKConsistenciaException("Tipo de horas deve ser informado.");
						}

						if (e.Acao == TipoAcaoItensEditor.Inclusao)
						{
							mapeamentos.Add(mapeamento);
						}
						else
						{
							mapeamentos[e.ItemIndex] = mapeamento;
						}
						this.OnListaMapeamentosAlterada();
						this.wkGrid1.GridControl.ScrollCellInView(this.wkGrid1.RowCount, 1);
					}
					catch (WKConsistenciaException ex)
					{
						((BaseForm)FindForm()).MessageBox(ex.Message);
					}
					break;
				case TipoAcaoItensEditor.Exclusao:
					try
					{
						mapeamentos.RemoveAt(e.ItemIndex);
						this.OnListaMapeamentosAlterada();
					}
					catch (WKConsistenciaException ex)
					{
						((BaseForm)FindForm()).MessageBox(ex.Message);
					}
					break;
			}
		}

		/// <summary>
		/// The grid is given an array copy, so this must run after every change to mapeamentos for
		/// the grid to show it.
		/// </summary>
		private void OnListaMapeamentosAlterada()
		{
			this.wkGrid1.DataSource = mapeamentos.ToArray();
			this.wkGrid1.Reload();
			this.mapeamentoItemEditor.OnInclusao();
		}

		private class MapeamentoEvPonto : ICloneable
		{
			public ushort IdEventoPonto;
			public ushort IdSituacao;
			public TipoHoras TipoHoras;

			public MapeamentoEvPonto()
			{
			}

			public MapeamentoEvPonto(MapeamentoEvPonto src)
			{
				this.IdEventoPonto = src.IdEventoPonto;
				this.IdSituacao = src.IdSituacao;
				this.TipoHoras = src.TipoHoras;
			}

			#region ICloneable Members

			public object Clone()
			{
				return new MapeamentoEvPonto(this);
			}

			#endregion
		}

		/// <summary>
		/// FuncionariosApurados null means the calculation could not be saved, and nothing is
		/// written for it.
		/// </summary>
		private class ApuracaoParaGravacao
		{
			public Calculo Calculo;
			public FuncionariosApuradosList FuncionariosApurados;
		}

		private class FuncionarioSelecao
		{
			public double Selecao;
			public ulong IdFunc;
		}

		/// <summary>
		/// Comparador que obtém as marcações na ordem de gravação usada em arquivo
		/// </summary>
		private class MarcacaoComparer : IComparer<Marcacao>
		{
			/// <summary>
			/// The same ordering serves Sort and BinarySearch in ConverteBatidas, so two marcações
			/// count as equal only with the same employee and Data; Tipo and IdRep are ignored.
			/// </summary>
			public int Compare(Marcacao x, Marcacao y)
			{
				if (x.IdFuncionario != y.IdFuncionario)
				{
					return x.IdFuncionario.CompareTo(y.IdFuncionario);
				}
				return x.Data.CompareTo(y.Data);
			}
		}
	}
}
