using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace WK.Windows.Forms
{
	public enum TipoAcaoItensEditor
	{
		/// <summary>An object goes to the fields: a copy of the selected row, or a new one.</summary>
		EmEdicao,
		/// <summary>The fields go into the object.</summary>
		ParaEdicao,
		/// <summary>The object is to be added.</summary>
		Inclusao,
		/// <summary>The object is to replace the item at ItemIndex.</summary>
		Alteracao,
		/// <summary>The item at ItemIndex is to be removed.</summary>
		Exclusao
	}

	public class ItensEditorEventArgs : EventArgs
	{
		public ItensEditorEventArgs(TipoAcaoItensEditor acao, object objetoEmEdicao, int itemIndex, Control controleOrigem)
		{
			Acao = acao;
			ObjetoEmEdicao = objetoEmEdicao;
			ItemIndex = itemIndex;
			ControleOrigem = controleOrigem;
		}

		public TipoAcaoItensEditor Acao { get; private set; }
		public object ObjetoEmEdicao { get; private set; }
		/// <summary>Index of the item in the grid's DataSource; -1 for a new one.</summary>
		public int ItemIndex { get; private set; }
		/// <summary>The button or grid that started the action; null when code did.</summary>
		public Control ControleOrigem { get; private set; }
	}

	public delegate void ItensEditorEventHandler(object source, ItensEditorEventArgs e);

	/// <summary>
	/// Edits a list shown in a WKGrid through fields and the Adicionar, Alterar and Remover
	/// buttons; what each step does to the fields and the list is left to the Acao handler.
	/// </summary>
	public class ItensEditor : Component
	{
		private Button adicionarButton;
		private Button alterarButton;
		private Button removerButton;
		private WKGrid grid;
		private object objetoEmEdicao;
		private int itemIndex = -1;
		private Control controleOrigem;

		public event ItensEditorEventHandler Acao;

		public Type TipoDadoEdicao { get; set; }

		public Button AdicionarButton
		{
			get { return adicionarButton; }
			set { adicionarButton = value; adicionarButton.Click += new EventHandler(adicionarButton_Click); }
		}

		public Button AlterarButton
		{
			get { return alterarButton; }
			set { alterarButton = value; alterarButton.Click += new EventHandler(alterarButton_Click); }
		}

		public Button RemoverButton
		{
			get { return removerButton; }
			set { removerButton = value; removerButton.Click += new EventHandler(removerButton_Click); }
		}

		public WKGrid Grid
		{
			get { return grid; }
			set { grid = value; grid.LinhaSelecionada += new Action<int>(grid_LinhaSelecionada); }
		}

		/// <summary>Starts editing a new, blank object.</summary>
		public void OnInclusao()
		{
			EmEdicao(Activator.CreateInstance(TipoDadoEdicao), -1, controleOrigem);
		}

		private void grid_LinhaSelecionada(int index)
		{
			object item = ((System.Collections.IList)grid.DataSource)[index];
			EmEdicao(((ICloneable)item).Clone(), index, grid);
		}

		private void EmEdicao(object objeto, int index, Control origem)
		{
			objetoEmEdicao = objeto;
			itemIndex = index;
			alterarButton.Enabled = removerButton.Enabled = index >= 0;
			OnAcao(TipoAcaoItensEditor.EmEdicao, objeto, index, origem);
		}

		private void adicionarButton_Click(object sender, EventArgs e)
		{
			Grava(TipoAcaoItensEditor.Inclusao, Activator.CreateInstance(TipoDadoEdicao), -1, adicionarButton);
		}

		private void alterarButton_Click(object sender, EventArgs e)
		{
			if (itemIndex >= 0)
				Grava(TipoAcaoItensEditor.Alteracao, objetoEmEdicao, itemIndex, alterarButton);
		}

		private void removerButton_Click(object sender, EventArgs e)
		{
			if (itemIndex >= 0)
				OnAcao(TipoAcaoItensEditor.Exclusao, objetoEmEdicao, itemIndex, removerButton);
		}

		private void Grava(TipoAcaoItensEditor acao, object objeto, int index, Button botao)
		{
			OnAcao(TipoAcaoItensEditor.ParaEdicao, objeto, index, botao);
			OnAcao(acao, objeto, index, botao);
		}

		private void OnAcao(TipoAcaoItensEditor acao, object objeto, int index, Control origem)
		{
			// What the handler starts from here (OnInclusao) counts as started by the same control
			Control anterior = controleOrigem;
			controleOrigem = origem;
			try
			{
				if (Acao != null)
					Acao(this, new ItensEditorEventArgs(acao, objeto, index, origem));
			}
			finally
			{
				controleOrigem = anterior;
			}
		}
	}
}
