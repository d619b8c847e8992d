/*
 * Abstracts a dialog that reports a Windows Forms DialogResult when shown.
 */
using System.Windows.Forms;

namespace Minerex.West.DraftingAssistant.DataAccess.UI
{
	public interface IDialog
	{
		DialogResult ShowDialog();
	}
}
