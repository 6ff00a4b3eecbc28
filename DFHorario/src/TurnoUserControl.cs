/*
 * Edits the list of shifts (TurnoHorario) of one Horario through a grid, six masked time boxes and
 * an ItensEditor bound to the add, change and remove buttons. OnMostraRegistros copies the shown
 * record into horarioEmEdicao, the working state every other method shares. The editor then raises
 * Acao for each step. turnoItensEditor_Acao moves values between the boxes and the current shift,
 * validates it, stores or removes it in horarioEmEdicao, refreshes the grid and raises
 * AlterouTurnos. OnRecuperaRegistros finally writes the working list back into the record.
 */
using WK.Radar.Objetos;
using WK;
using WK.Windows.Forms;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DFHorario
{
	public class TurnoUserControl : WK.Windows.Forms.DataUserControl
	{
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Button removerDataButton;
		private System.Windows.Forms.Button alterarDataButton;
		private System.Windows.Forms.Button adicionarDataButton;
		private WK.Windows.Forms.ItensEditor turnoItensEditor;
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Each column maps to a "...Formatado.Horario" property path of a TurnoHorario row, so the
		/// grid shows the formatted values while the boxes hold the editable ones.
		/// </summary>
		private WK.Windows.Forms.WKGridColumn horaInicioGridColumn;
		private WK.Windows.Forms.WKGridColumn horaFimGridColumn;
		private WK.Windows.Forms.WKGridColumn antesInicioGridColumn;
		private WK.Windows.Forms.WKGridColumn aposInicioGridColumn;
		private WK.Windows.Forms.WKGridColumn antesFimGridColumn;
		private WK.Windows.Forms.WKGridColumn aposFimGridColumn;
		private WK.Windows.Forms.WKGrid wkGrid;
		/// <summary>
		/// Working copy of the record's Horario, null until OnMostraRegistros runs; all validation,
		/// storing and removal go through it.
		/// </summary>
		private WK.Radar.Objetos.Horario horarioEmEdicao;
		private WK.Windows.Forms.HoraTextBox inicioHorasControl;
		private WK.Windows.Forms.HoraTextBox antesInicioHorasControl;
		private WK.Windows.Forms.HoraTextBox aposInicioHorasControl;
		private WK.Windows.Forms.HoraTextBox fimHorasControl;
		private WK.Windows.Forms.HoraTextBox antesFimHorasControl;
		private WK.Windows.Forms.HoraTextBox aposFimHorasControl;
		/// <summary>
		/// Raised after each successful add, change or remove, once the grid already shows the new
		/// list.
		/// </summary>
		public event EventHandler AlterouTurnos;

		#region "[  Eventos  ]"
		public TurnoUserControl() : base()
		{
			InitializeComponent();
			// Set after InitializeComponent, which assigns null to this property.
			turnoItensEditor.TipoDadoEdicao = typeof(WK.Radar.Objetos.TurnoHorario);
			// Starts the editor in inclusion mode, the same state it returns to after each add,
			// change or remove.
			turnoItensEditor.OnInclusao();
		}

		/// <summary>
		/// Disposes the designer container only on an explicit dispose, then lets the base control
		/// release the rest.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion

		#region "[  Metodos Internos  ]"
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.antesInicioGridColumn = new WK.Windows.Forms.WKGridColumn();
			this.horaInicioGridColumn = new WK.Windows.Forms.WKGridColumn();
			this.aposInicioGridColumn = new WK.Windows.Forms.WKGridColumn();
			this.antesFimGridColumn = new WK.Windows.Forms.WKGridColumn();
			this.horaFimGridColumn = new WK.Windows.Forms.WKGridColumn();
			this.aposFimGridColumn = new WK.Windows.Forms.WKGridColumn();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.removerDataButton = new System.Windows.Forms.Button();
			this.alterarDataButton = new System.Windows.Forms.Button();
			this.adicionarDataButton = new System.Windows.Forms.Button();
			this.turnoItensEditor = new WK.Windows.Forms.ItensEditor();
			this.wkGrid = new WK.Windows.Forms.WKGrid();
			this.inicioHorasControl = new WK.Windows.Forms.HoraTextBox();
			this.antesInicioHorasControl = new WK.Windows.Forms.HoraTextBox();
			this.aposInicioHorasControl = new WK.Windows.Forms.HoraTextBox();
			this.fimHorasControl = new WK.Windows.Forms.HoraTextBox();
			this.antesFimHorasControl = new WK.Windows.Forms.HoraTextBox();
			this.aposFimHorasControl = new WK.Windows.Forms.HoraTextBox();
			((System.ComponentModel.ISupportInitialize)(this.wkGrid)).BeginInit();
			this.SuspendLayout();
			// 
			// antesInicioGridColumn
			// 
			this.antesInicioGridColumn.DefaultWidth = 50;
			this.antesInicioGridColumn.HorizontalAlignment = Syncfusion.Windows.Forms.Grid.GridHorizontalAlignment.Center;
			this.antesInicioGridColumn.MappingName = "AntesInicioFormatado.Horario";
			this.antesInicioGridColumn.Text = "Antes Entrada";
			// 
			// horaInicioGridColumn
			// 
			this.horaInicioGridColumn.DefaultWidth = 50;
			this.horaInicioGridColumn.HorizontalAlignment = Syncfusion.Windows.Forms.Grid.GridHorizontalAlignment.Center;
			this.horaInicioGridColumn.MappingName = "HoraInicioFormatado.Horario";
			this.horaInicioGridColumn.Text = "Entrada";
			// 
			// aposInicioGridColumn
			// 
			this.aposInicioGridColumn.DefaultWidth = 50;
			this.aposInicioGridColumn.HorizontalAlignment = Syncfusion.Windows.Forms.Grid.GridHorizontalAlignment.Center;
			this.aposInicioGridColumn.MappingName = "AposInicioFormatado.Horario";
			this.aposInicioGridColumn.Text = "Após Entrada";
			// 
			// antesFimGridColumn
			// 
			this.antesFimGridColumn.DefaultWidth = 50;
			this.antesFimGridColumn.HorizontalAlignment = Syncfusion.Windows.Forms.Grid.GridHorizontalAlignment.Center;
			this.antesFimGridColumn.MappingName = "AntesFimFormatado.Horario";
			this.antesFimGridColumn.Text = "Antes Saída";
			// 
			// horaFimGridColumn
			// 
			this.horaFimGridColumn.DefaultWidth = 50;
			this.horaFimGridColumn.HorizontalAlignment = Syncfusion.Windows.Forms.Grid.GridHorizontalAlignment.Center;
			this.horaFimGridColumn.MappingName = "HoraFimFormatado.Horario";
			this.horaFimGridColumn.Text = "Saída";
			// 
			// aposFimGridColumn
			// 
			this.aposFimGridColumn.DefaultWidth = 50;
			this.aposFimGridColumn.HorizontalAlignment = Syncfusion.Windows.Forms.Grid.GridHorizontalAlignment.Center;
			this.aposFimGridColumn.MappingName = "AposFimFormatado.Horario";
			this.aposFimGridColumn.Text = "Após Saída";
			// 
			// label2
			// 
			this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(3, 131);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(47, 13);
			this.label2.TabIndex = 6;
			this.label2.Text = "Entrada:";
			this.label2.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// label3
			// 
			this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(104, 131);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(37, 13);
			this.label3.TabIndex = 7;
			this.label3.Text = "Antes:";
			this.label3.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// label4
			// 
			this.label4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(192, 131);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(34, 13);
			this.label4.TabIndex = 8;
			this.label4.Text = "Após:";
			this.label4.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// label5
			// 
			this.label5.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(192, 157);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(34, 13);
			this.label5.TabIndex = 11;
			this.label5.Text = "Após:";
			this.label5.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// label6
			// 
			this.label6.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.label6.AutoSize = true;
			this.label6.Location = new System.Drawing.Point(104, 157);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(37, 13);
			this.label6.TabIndex = 10;
			this.label6.Text = "Antes:";
			this.label6.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// label7
			// 
			this.label7.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.label7.AutoSize = true;
			this.label7.Location = new System.Drawing.Point(3, 157);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(39, 13);
			this.label7.TabIndex = 9;
			this.label7.Text = "Saída:";
			this.label7.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// removerDataButton
			// 
			this.removerDataButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.removerDataButton.Location = new System.Drawing.Point(395, 180);
			this.removerDataButton.Name = "removerDataButton";
			this.removerDataButton.Size = new System.Drawing.Size(75, 23);
			this.removerDataButton.TabIndex = 14;
			this.removerDataButton.Text = "&Remover";
			// 
			// alterarDataButton
			// 
			this.alterarDataButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.alterarDataButton.Location = new System.Drawing.Point(315, 180);
			this.alterarDataButton.Name = "alterarDataButton";
			this.alterarDataButton.Size = new System.Drawing.Size(75, 23);
			this.alterarDataButton.TabIndex = 13;
			this.alterarDataButton.Text = "A&lterar";
			// 
			// adicionarDataButton
			// 
			this.adicionarDataButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.adicionarDataButton.Location = new System.Drawing.Point(235, 180);
			this.adicionarDataButton.Name = "adicionarDataButton";
			this.adicionarDataButton.Size = new System.Drawing.Size(75, 23);
			this.adicionarDataButton.TabIndex = 12;
			this.adicionarDataButton.Text = "Adicionar";
			// 
			// turnoItensEditor
			// 
			this.turnoItensEditor.AdicionarButton = this.adicionarDataButton;
			this.turnoItensEditor.AlterarButton = this.alterarDataButton;
			this.turnoItensEditor.Grid = this.wkGrid;
			this.turnoItensEditor.RemoverButton = this.removerDataButton;
			this.turnoItensEditor.TipoDadoEdicao = null;
			this.turnoItensEditor.Acao += new WK.Windows.Forms.ItensEditorEventHandler(this.turnoItensEditor_Acao);
			// 
			// wkGrid
			// 
			this.wkGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.wkGrid.CanSort = false;
			this.wkGrid.Columns.AddRange(new WK.Windows.Forms.WKGridColumn[] {
            this.horaInicioGridColumn,
            this.antesInicioGridColumn,
            this.aposInicioGridColumn,
            this.horaFimGridColumn,
            this.antesFimGridColumn,
            this.aposFimGridColumn});
			this.wkGrid.Location = new System.Drawing.Point(6, 6);
			this.wkGrid.Name = "wkGrid";
			this.wkGrid.Size = new System.Drawing.Size(460, 113);
			this.wkGrid.TabIndex = 15;
			this.wkGrid.TabStop = false;
			// 
			// inicioHorasControl
			// 
			this.inicioHorasControl.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.inicioHorasControl.Location = new System.Drawing.Point(56, 125);
			this.inicioHorasControl.Mask = "00:00";
			this.inicioHorasControl.Name = "inicioHorasControl";
			this.inicioHorasControl.PromptChar = '0';
			this.inicioHorasControl.Size = new System.Drawing.Size(42, 20);
			this.inicioHorasControl.TabIndex = 0;
			this.inicioHorasControl.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.inicioHorasControl.Validated += new System.EventHandler(this.inicioHorasControl_Validated);
			// 
			// antesInicioHorasControl
			// 
			this.antesInicioHorasControl.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.antesInicioHorasControl.Location = new System.Drawing.Point(144, 125);
			this.antesInicioHorasControl.Mask = "00:00";
			this.antesInicioHorasControl.Name = "antesInicioHorasControl";
			this.antesInicioHorasControl.PromptChar = '0';
			this.antesInicioHorasControl.Size = new System.Drawing.Size(42, 20);
			this.antesInicioHorasControl.TabIndex = 1;
			this.antesInicioHorasControl.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// aposInicioHorasControl
			// 
			this.aposInicioHorasControl.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.aposInicioHorasControl.Location = new System.Drawing.Point(232, 125);
			this.aposInicioHorasControl.Mask = "00:00";
			this.aposInicioHorasControl.Name = "aposInicioHorasControl";
			this.aposInicioHorasControl.PromptChar = '0';
			this.aposInicioHorasControl.Size = new System.Drawing.Size(42, 20);
			this.aposInicioHorasControl.TabIndex = 2;
			this.aposInicioHorasControl.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// fimHorasControl
			// 
			this.fimHorasControl.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.fimHorasControl.Location = new System.Drawing.Point(56, 151);
			this.fimHorasControl.Mask = "00:00";
			this.fimHorasControl.Name = "fimHorasControl";
			this.fimHorasControl.PromptChar = '0';
			this.fimHorasControl.Size = new System.Drawing.Size(42, 20);
			this.fimHorasControl.TabIndex = 3;
			this.fimHorasControl.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.fimHorasControl.Validated += new System.EventHandler(this.fimHorasControl_Validated);
			// 
			// antesFimHorasControl
			// 
			this.antesFimHorasControl.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.antesFimHorasControl.Location = new System.Drawing.Point(144, 151);
			this.antesFimHorasControl.Mask = "00:00";
			this.antesFimHorasControl.Name = "antesFimHorasControl";
			this.antesFimHorasControl.PromptChar = '0';
			this.antesFimHorasControl.Size = new System.Drawing.Size(42, 20);
			this.antesFimHorasControl.TabIndex = 4;
			this.antesFimHorasControl.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// aposFimHorasControl
			// 
			this.aposFimHorasControl.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.aposFimHorasControl.Location = new System.Drawing.Point(232, 151);
			this.aposFimHorasControl.Mask = "00:00";
			this.aposFimHorasControl.Name = "aposFimHorasControl";
			this.aposFimHorasControl.PromptChar = '0';
			this.aposFimHorasControl.Size = new System.Drawing.Size(42, 20);
			this.aposFimHorasControl.TabIndex = 5;
			this.aposFimHorasControl.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// TurnoUserControl
			// 
			this.AutoScroll = true;
			this.AutoScrollMinSize = new System.Drawing.Size(472, 192);
			this.Controls.Add(this.aposFimHorasControl);
			this.Controls.Add(this.antesFimHorasControl);
			this.Controls.Add(this.fimHorasControl);
			this.Controls.Add(this.aposInicioHorasControl);
			this.Controls.Add(this.antesInicioHorasControl);
			this.Controls.Add(this.inicioHorasControl);
			this.Controls.Add(this.removerDataButton);
			this.Controls.Add(this.alterarDataButton);
			this.Controls.Add(this.adicionarDataButton);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.label7);
			this.Controls.Add(this.wkGrid);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label2);
			this.Name = "TurnoUserControl";
			this.Size = new System.Drawing.Size(473, 206);
			((System.ComponentModel.ISupportInitialize)(this.wkGrid)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		#region "[  Eventos de Classe Base ( Overrides )  ]"

		#region "[ Turno Saída ]"
		/// <summary>
		/// Handles every editor step for the item at e.ItemIndex: EmEdicao loads a shift into the
		/// boxes, ParaEdicao copies the boxes into it, Inclusao and Alteracao validate and store
		/// it, and Exclusao removes it.
		/// </summary>
		private void turnoItensEditor_Acao(object source, WK.Windows.Forms.ItensEditorEventArgs e)
		{
			// Every action casts the edited object, so the editor must always hand over a
			// TurnoHorario.
			WK.Radar.Objetos.TurnoHorario turnoHorario = (TurnoHorario)e.ObjetoEmEdicao;
			switch (e.Acao)
			{
				// Loads the formatted values of the selected shift into the six boxes.
				case WK.Windows.Forms.TipoAcaoItensEditor.EmEdicao:
					inicioHorasControl.HoraValue = turnoHorario.HoraInicioFormatado;
					antesInicioHorasControl.HoraValue = turnoHorario.AntesInicioFormatado;
					aposInicioHorasControl.HoraValue = turnoHorario.AposInicioFormatado;
					fimHorasControl.HoraValue = turnoHorario.HoraFimFormatado;
					antesFimHorasControl.HoraValue = turnoHorario.AntesFimFormatado;
					aposFimHorasControl.HoraValue = turnoHorario.AposFimFormatado;
					break;
				// Copies the entry fields into the shift being edited, the reverse of
				// EmEdicao.
				case WK.Windows.Forms.TipoAcaoItensEditor.ParaEdicao:
					turnoHorario.HoraInicio = inicioHorasControl.HoraValue;
					turnoHorario.AntesInicio = antesInicioHorasControl.HoraValue;
					turnoHorario.AposInicio = aposInicioHorasControl.HoraValue;
					turnoHorario.HoraFim = fimHorasControl.HoraValue;
					turnoHorario.AntesFim = antesFimHorasControl.HoraValue;
					turnoHorario.AposFim = aposFimHorasControl.HoraValue;
					break;
				case WK.Windows.Forms.TipoAcaoItensEditor.Inclusao:
				case WK.Windows.Forms.TipoAcaoItensEditor.Alteracao:
					// Runs before the checks below, so they test the adjusted shift rather than
					// the raw field values.
					turnoHorario.AjustaTurnoHorario();

					// Each failed check shows a message, focuses the offending field and leaves
					// the switch, so the shift is not stored, the grid is not reloaded and
					// listeners are not told.
					if (!turnoHorario.IsAntesInicioValido)
					{
						((BaseForm)this.DataForm).MessageBox("A tolerância anterior à data inicial deve ser menor ou igual à hora inicial.");
						antesInicioHorasControl.Focus();
						break;
					}

					// Needs horarioEmEdicao, which is set only in OnMostraRegistros, so records
					// must be shown before shifts can be added, changed or removed.
					if (!this.horarioEmEdicao.IsAntesInicioPeriodoValido(antesInicioHorasControl.HoraValue, e.ItemIndex))
					{
						((BaseForm)this.DataForm).MessageBox("A tolerância anterior à data inicial está dentro de outro período.");
						antesInicioHorasControl.Focus();
						break;
					}

					// The checks run in order from entry to exit tolerances, and only the first
					// failure is reported.
					if (!turnoHorario.IsAposInicioValido)
					{
						((BaseForm)this.DataForm).MessageBox("A tolerância após deve ser maior ou igual à hora inicial.");
						aposInicioHorasControl.Focus();
						break;
					}

					if (!turnoHorario.IsAntesFimValido)
					{
						((BaseForm)this.DataForm).MessageBox("A tolerância anterior deve ser menor  ou igual à hora final.");
						antesFimHorasControl.Focus();
						break;
					}

					if (!turnoHorario.IsAposFimValido)
					{
						((BaseForm)this.DataForm).MessageBox("A tolerância posterior à data final deve ser maior ou igual à hora final.");
						aposFimHorasControl.Focus();
						break;
					}

					// Like the earlier period check, this passes the raw box value rather than the
					// adjusted shift, together with the item index.
					if (!this.horarioEmEdicao.IsAposFimPeriodoValido(aposFimHorasControl.HoraValue, e.ItemIndex))
					{
						((BaseForm)this.DataForm).MessageBox("A tolerância posterior à data final está dentro de outro período.");
						aposFimHorasControl.Focus();
						break;
					}

					// A shift whose total equals Hora.MinValue has no length and is rejected.
					if (turnoHorario.TotalHoras == Hora.MinValue)
					{
						((BaseForm)this.DataForm).MessageBox("A quantidade de horas no turno deve ser maior que zero.");
						inicioHorasControl.Focus();
						break;
					}

					// adiciona o horario em edição
					this.horarioEmEdicao.AdicionaTurnoHorario(e.ItemIndex, turnoHorario);
					// The grid gets a fresh list from the working copy and is reloaded, so it
					// shows what was actually stored.
					this.wkGrid.DataSource = this.horarioEmEdicao.GetTurnosHorario();
					this.wkGrid.Reload();
					this.OnAlterouTurno();
					// Puts the editor back into inclusion mode after every change, as the
					// constructor does at startup.
					this.turnoItensEditor.OnInclusao();
					break;
				// Removal runs no checks and then follows the same refresh, notify and reset
				// sequence as a successful add or change.
				case WK.Windows.Forms.TipoAcaoItensEditor.Exclusao:
					this.horarioEmEdicao.RemoveTurnoHorario(e.ItemIndex);
					this.wkGrid.DataSource = this.horarioEmEdicao.GetTurnosHorario();
					this.wkGrid.Reload();
					this.OnAlterouTurno();
					this.turnoItensEditor.OnInclusao();
					break;
			}
		}

        /// <summary>
        /// Replaces the shifts of the first record's edited Horario with those in the working copy.
        /// This relies on OnMostraRegistros having set horarioEmEdicao first.
        /// </summary>
        public override void OnRecuperaRegistros(RegistroEventArgs e)
        {
			WK.Radar.Objetos.Horario horario = (WK.Radar.Objetos.Horario)e.Registros[0].Editado;
			// Clearing first makes the record hold exactly the edited list instead of adding to
			// what it already had.
			horario.LimpaTurnosHorario();
			horario.AdicionaTurnoHorario(this.horarioEmEdicao.GetTurnosHorario());
        }

		public override void OnMostraRegistros(RegistroEventArgs e)
		{
			// Edits go to this separate Horario instance; the record receives the shifts only in
			// OnRecuperaRegistros. Only the first record is used.
			this.horarioEmEdicao = new Horario((WK.Radar.Objetos.Horario)e.Registros[0].Editado  );

			this.wkGrid.DataSource = this.horarioEmEdicao.GetTurnosHorario();
			this.wkGrid.Reload();

			// Leaves the entry fields at Hora.MinValue, ready for a new shift.
			this.OnLimpaCampos();
		}

		/// <summary>
		/// Resets all six boxes to Hora.MinValue before the base class clears its own fields, and
		/// returns the base result.
		/// </summary>
		protected override bool OnLimpaCampos()
		{
			this.inicioHorasControl.HoraValue = Hora.MinValue;
			this.antesInicioHorasControl.HoraValue = Hora.MinValue;
			this.aposInicioHorasControl.HoraValue = Hora.MinValue;
			this.fimHorasControl.HoraValue = Hora.MinValue;
			this.antesFimHorasControl.HoraValue = Hora.MinValue;
			this.aposFimHorasControl.HoraValue = Hora.MinValue;

			return base.OnLimpaCampos();
		}

		#region OnAlterouTurno
		/// <summary>
		/// Notifies listeners with this control as sender and no event data.
		/// </summary>
		private void OnAlterouTurno()
        {
			// No subscribers leaves the event null.
			if (this.AlterouTurnos != null)
				this.AlterouTurnos(this , EventArgs.Empty);
        }
		#endregion
		#endregion
		#endregion

		#region "[  Propriedades  ]"
		/// <summary>
		/// Read-only access to the working copy, so callers see unsaved shift changes; it is null
		/// before any record is shown.
		/// </summary>
		public WK.Radar.Objetos.Horario HorarioEmEdicao
		{
			get { return this.horarioEmEdicao; }
		}

		#endregion

        /// <summary>
        /// Tolerances are clock times, not durations: typing 08:00 sets before and after to 08:00,
        /// a zero-width window, and overwrites any tolerances entered earlier.
        /// </summary>
        private void inicioHorasControl_Validated(object sender, EventArgs e)
        {
            // Validated fires only after the box passes validation, so an entry that fails
            // validation leaves both tolerances as they were.
            this.aposInicioHorasControl.HoraValue = this.inicioHorasControl.HoraValue;
            this.antesInicioHorasControl.HoraValue = this.inicioHorasControl.HoraValue;
        }

        /// <summary>
        /// Same as the start time: the end time resets both of its tolerances.
        /// </summary>
        private void fimHorasControl_Validated(object sender, EventArgs e)
        {
            // For example, validating an end time of 17:00 sets both end tolerances to 17:00.
            this.antesFimHorasControl.HoraValue = this.fimHorasControl.HoraValue;
            this.aposFimHorasControl.HoraValue = this.fimHorasControl.HoraValue;
        }
	}
}
