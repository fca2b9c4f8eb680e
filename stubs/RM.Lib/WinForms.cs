// Stands in for RM's framework RM.Lib (namespace RM.Lib.WinForms), which can't be had: a plain action
// runner that opens the action's window, titled with its name and parameters, through ShowForm.
using System;
using System.Windows.Forms;

namespace RM.Lib.WinForms
{
	public delegate void ShowFormHandler(Form form);

	public static class RMSApplication
	{
		public static String ProductName { get; set; }
		public static ShowFormHandler ShowForm { get; set; }

		public static void Execute(String actionName)
		{
			Execute(actionName, null);
		}

		/// <summary>
		/// A janela da ação é exibida no MDI (WindowStyle "MDIParent"), onde ShowForm a posiciona.
		/// </summary>
		public static void Execute(String actionName, String actionParams)
		{
			Form form = new Form();
			form.Text = String.IsNullOrEmpty(actionParams) ? actionName : actionName + " " + actionParams;
			form.StartPosition = FormStartPosition.Manual;
			form.Tag = "MDIParent";
			ShowForm(form);
		}

		/// <summary>
		/// O laço de mensagens do Win32 não dispara o Idle do WinForms: dispara aqui.
		/// </summary>
		public static void DoIdle()
		{
			Application.RaiseIdle(EventArgs.Empty);
		}
	}
}
