using System.Collections.Generic;
using System.Windows.Forms;

namespace WK.Windows.Forms
{
	/// <summary>
	/// The forms of the framework: what the user is told goes through MessageBox.
	/// </summary>
	public class BaseForm : Form
	{
		public void MessageBox(string text)
		{
			MessageBox(text, MessageBoxIcon.Exclamation);
		}

		public virtual void MessageBox(string text, MessageBoxIcon icon)
		{
			System.Windows.Forms.MessageBox.Show(this, text, Text, MessageBoxButtons.OK, icon);
		}
	}

	/// <summary>
	/// A form that shows records to its DataUserControls and takes them back.
	/// </summary>
	public class DataForm : BaseForm
	{
		private RegistroEventArgs registros;

		/// <summary>Shows the records to every DataUserControl of the form.</summary>
		public void MostraRegistros(params object[] editados)
		{
			registros = new RegistroEventArgs(editados);
			foreach (DataUserControl controle in DataUserControls(this))
				controle.OnMostraRegistros(registros);
		}

		/// <summary>Lets every DataUserControl put its edits back into the records shown.</summary>
		public void RecuperaRegistros()
		{
			foreach (DataUserControl controle in DataUserControls(this))
				controle.OnRecuperaRegistros(registros);
		}

		public void SetFocusIn(Control controle)
		{
			ActiveControl = controle;
		}

		private static IEnumerable<DataUserControl> DataUserControls(Control pai)
		{
			foreach (Control controle in pai.Controls)
			{
				if (controle is DataUserControl)
					yield return (DataUserControl)controle;
				foreach (DataUserControl filho in DataUserControls(controle))
					yield return filho;
			}
		}
	}

	/// <summary>
	/// A part of a DataForm that edits the records it is shown.
	/// </summary>
	public class DataUserControl : UserControl
	{
		public DataForm DataForm
		{
			get { return FindForm() as DataForm; }
		}

		public virtual void OnMostraRegistros(RegistroEventArgs e)
		{
		}

		public virtual void OnRecuperaRegistros(RegistroEventArgs e)
		{
		}

		protected virtual bool OnLimpaCampos()
		{
			return true;
		}
	}

	public class Registro
	{
		public Registro(object editado)
		{
			Editado = editado;
		}

		public object Editado { get; private set; }
	}

	public class RegistroEventArgs : System.EventArgs
	{
		public RegistroEventArgs(object[] editados)
		{
			Registros = System.Array.ConvertAll(editados, editado => new Registro(editado));
		}

		public Registro[] Registros { get; private set; }
	}
}
