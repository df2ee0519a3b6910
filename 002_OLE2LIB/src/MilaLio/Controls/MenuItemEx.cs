/*
 * Adds a context-menu item to a DataGridView that, when clicked, loads a class from a separate DLL
 * by reflection and calls its Swap_Rows_and_Columns method with the stored MenuParam. The
 * constructor keeps the MenuParam, and SetSwapRowsAndColumns attaches the item and an Opening
 * handler to the grid's menu. Each time the menu opens, the item is shown only when mp.dgv has
 * more columns than a configured limit.
 */
namespace MilaLio.Controls
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using System.Reflection;
    using System.Runtime.CompilerServices;

    using Cyokodog.DataGridViewHelper;
    using static Cyokodog.DataGridViewHelper.DataGridMenu;

    using MilaLio.Stdlib;

    public class MenuItemEx : DataGridMenu
    {
        private const string strMenuText = "行と列の入れ替え表示";
        private const string strClass = "UseDBAccess.MainTabApp";
        public const string UseDBAccess = "UseDBAccess.dll";

        public MenuItemEx(MenuParam imp, params object[] args)
        {
            mp = imp;
            // Each argument is stored as its ToString text, so every element must be non-null.
            strParams = new string[args.Length];
            for (int count = 0; count < args.Length; count++)
            {
                strParams[count] = args[count].ToString();
            }
        }

        public void SetSwapRowsAndColumns(DataGridView dgv)
        {
            ToolStripMenuItem menuItem = new ToolStripMenuItem();
            // The click handler reads the grid back from Tag.
            menuItem.Tag = dgv;     //  DataGridView
            // Name matches the text so the Opening handler can find the item through
            // Items[strMenuText].
            menuItem.Name = strMenuText;
            menuItem.Text = strMenuText;
            menuItem.Click += new EventHandler(行と列の入れ替え表示ToolStripMenuItem_Click);

            ContextMenuStrip cms;
            // A grid with no menu gets a new strip holding just this item, while an existing strip
            // gets the item appended. Both paths subscribe the Opening handler.
            if (dgv.ContextMenuStrip == null)
            {
                cms = new ContextMenuStrip();
                cms.Name = "MilaliodataGridViewHelperMenuStrip";
                cms.AutoSize = true;
                cms.Items.AddRange(new ToolStripItem[] { menuItem });
                dgv.ContextMenuStrip = cms;
                cms.Opening += new CancelEventHandler(contextMenuStrip1_Opening);
            }
            else
            {
                ContextMenuStrip menuStrip = dgv.ContextMenuStrip;
                menuStrip.Items.AddRange(new ToolStripItem[] { menuItem });
                menuStrip.Opening += new CancelEventHandler(contextMenuStrip1_Opening);
            }
        }


        private void contextMenuStrip1_Opening(object sender,
            CancelEventArgs e)
        {
            //Cast the sender object back to a ContextMenuStrip object
            ContextMenuStrip dataGridMenu = sender as ContextMenuStrip;

            if (dataGridMenu == null)
            {
                // Opening is cancelled when the sender is not a ContextMenuStrip.
                e.Cancel = true;
            }
            else
            {
                // With a limit of 10, a 12-column grid shows and enables the item and a 10-column
                // grid hides it, because the test is strictly greater. A non-numeric setting makes
                // int.Parse throw.
                int maxcol = int.Parse(Tool.GetAppSettings("SwapRowsandColumns", "10", false));
                ToolStripMenuItem mnuItem = dataGridMenu.Items[strMenuText] as ToolStripMenuItem;
                // If no item has this name, the menu opens unchanged.
                if (mnuItem != null)
                {
                    mnuItem.Visible = (mp.dgv.ColumnCount > maxcol);
                    mnuItem.Enabled = (mp.dgv.ColumnCount > maxcol);
                }
            }
        }

        private void 行と列の入れ替え表示ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem mnuItem = sender as ToolStripMenuItem;
            DataGridView srcdgv = mnuItem.Tag as DataGridView;
            if (srcdgv != null)
            {
                Assembly assObject = Assembly.GetExecutingAssembly();
                if (assObject == null)
                {
                    errinfo.MsgShow(mp.fOwner, "アプリケーションファイルが見つかりません。");
                    return;
                }
                // A null type shows a message and ends the click.
                Type typeObject = Tool.LoadClass(mp.fOwner, UseDBAccess, strClass);
                if (typeObject == null)
                {
                    errinfo.MsgShow(mp.fOwner, "Classの読み込みに失敗しました。");
                    return;
                }
                // The loaded class needs a public parameterless constructor.
                ConstructorInfo constructorInfo = typeObject.GetConstructor(Type.EmptyTypes);
                object objectInstance = constructorInfo.Invoke(new object[] { });
                MethodInfo methodInfo = typeObject.GetMethod("Swap_Rows_and_Columns");
                if (methodInfo == null)
                {
                    errinfo.MsgShow(mp.fOwner, "メソッドの読み込みに失敗しました。");
                    return;
                }
                // The menu text is written into mp before mp is passed as the only argument to the
                // loaded method.
                mp.SetString(strMenuText, string.Empty, string.Empty);
                methodInfo.Invoke(objectInstance, new object[] { mp });
            }
        }
    }
}
