/*
 * The personalisation screen: a plain Windows Forms dialog whose controls are laid out in code. It
 * shows the visibility tree, the My Menu tree and list, the parameter personalization tree and list
 * with the details of the selected personalized parameter, and the PCD protection flags. Every
 * change goes through the PersonalisationHMIDataManager; OK applies it and Cancel drops it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ArchitectureLayer.Architecture;

namespace ATV32Personalisation
{
    /// <summary>
    /// Personalisation dialog of the drive HMI: visibility, My Menu, parameter personalization and PCD state
    /// </summary>
    public class ATV32PersonalisationScreen : Form
    {
        /// <summary>
        /// Answer of the dialog
        /// </summary>
        public enum ModalResult { mrOk, mrCancel }

        #region Fields

        /// <summary>
        /// The data manager behind the screen
        /// </summary>
        private PersonalisationHMIDataManager m_Manager;

        /// <summary>
        /// Answer given when the dialog closes
        /// </summary>
        private ModalResult m_eResult = ModalResult.mrCancel;

        /// <summary>
        /// True once OK or Cancel has ended the dialog
        /// </summary>
        private bool m_bDone;

        /// <summary>
        /// True while the manager runs a visibility change (it pumps messages during long walks): guards re-entry
        /// </summary>
        private bool m_bUpdating;

        /// <summary>
        /// Entry of the parameter shown in the details fields, null when none
        /// </summary>
        private ParameterPersonalizationDetails m_SelectedEntry;

        /// <summary>
        /// Controls read or filled after the layout
        /// </summary>
        private TreeView m_TreeVisibility, m_TreeMyMenu, m_TreeParameters;
        private ListBox m_ListMyMenu, m_ListParameters;
        private TextBox m_TextLabel, m_TextCurrentValue, m_TextResultValue;
        private ComboBox m_ComboUnit;
        private NumericUpDown m_NumMultiplier, m_NumDivider, m_NumOffset;
        private Button m_ButtonValidate, m_ButtonOk, m_ButtonCancel;
        private CheckBox[] m_PcdChecks;

        #endregion

        #region Construction

        /// <summary>
        /// Shows the personalisation screen as a modal dialog
        /// </summary>
        /// <param name="kernel">Framework kernel instance</param>
        /// <param name="parameters">service parameters (not used)</param>
        /// <returns>mrOk when the user's changes were applied, otherwise mrCancel</returns>
        public static ModalResult ShowModal(IKernel kernel, object[] parameters)
        {
            PersonalisationHMIDataManager manager = new PersonalisationHMIDataManager(kernel);
            using (ATV32PersonalisationScreen screen = new ATV32PersonalisationScreen(manager))
            {
                screen.ShowDialog();
                return screen.Result;
            }
        }

        /// <summary>
        /// Constructor: lays out the controls and fills them from the manager
        /// </summary>
        /// <param name="manager">the data manager</param>
        public ATV32PersonalisationScreen(PersonalisationHMIDataManager manager)
        {
            m_Manager = manager;
            InitializeComponent();
            FillFromManager();
        }

        /// <summary>
        /// Gets the answer of the dialog
        /// </summary>
        public ModalResult Result
        {
            get { return m_eResult; }
        }

        /// <summary>
        /// Places a named control with a text at a fixed position in a parent
        /// </summary>
        private static T Place<T>(Control parent, T control, string strName, string strText, int iX, int iY, int iWidth, int iHeight) where T : Control
        {
            control.Name = strName;
            control.Text = strText;
            control.Bounds = new Rectangle(iX, iY, iWidth, iHeight);
            parent.Controls.Add(control);
            return control;
        }

        /// <summary>
        /// Docks a named control in a parent (the last docked control takes the outermost place)
        /// </summary>
        private static T DockIn<T>(Control parent, T control, string strName, DockStyle eDock, int iSize) where T : Control
        {
            control.Name = strName;
            control.Size = new Size(iSize, iSize);
            control.Dock = eDock;
            parent.Controls.Add(control);
            return control;
        }

        /// <summary>
        /// Creates a named button with its click handler
        /// </summary>
        private static Button MakeButton(Control parent, string strName, string strText, int iX, int iY, EventHandler handler)
        {
            Button button = Place(parent, new Button(), strName, strText, iX, iY, 90, 26);
            button.Click += handler;
            return button;
        }

        /// <summary>
        /// Creates a labelled field of the details zone
        /// </summary>
        private static T MakeField<T>(Control parent, T control, string strName, string strLabel, int iY) where T : Control
        {
            Place(parent, new Label(), strName + "Label", strLabel, 4, iY + 3, 82, 20);
            return Place(parent, control, strName, "", 88, iY, 104, 22);
        }

        /// <summary>
        /// Creates a labelled NumericUpDown of the details zone
        /// </summary>
        private NumericUpDown MakeNumber(Control parent, string strName, string strLabel, int iY, decimal dMin, decimal dMax, int iDecimals)
        {
            NumericUpDown num = MakeField(parent, new NumericUpDown(), strName, strLabel, iY);
            num.Minimum = dMin;
            num.Maximum = dMax;
            num.DecimalPlaces = iDecimals;
            num.ValueChanged += delegate { UpdateResultValue(); };
            return num;
        }

        /// <summary>
        /// Lays out all the controls of the screen (in each parent, Fill first then the sides from the inside out)
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();
            Name = "ATV32PersonalisationScreen";
            Text = Properties.Resources.PERSONALISATION_TITLE;
            ClientSize = new Size(780, 580);
            MinimumSize = new Size(760, 450);
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            MinimizeBox = false;

            TabControl tabControl = DockIn(this, new TabControl(), "m_TabControl", DockStyle.Fill, 100);
            string[] strTabNames = { "m_TabVisibility", "m_TabMyMenu", "m_TabParameters" };
            string[] strTabTexts = { "Visibility", "My Menu", Properties.Resources.PARAMETER_PERSONALIZATION };
            TabPage[] tabs = new TabPage[strTabNames.Length];
            for (int i = 0; i < tabs.Length; i++)
            {
                tabs[i] = new TabPage(strTabTexts[i]);
                tabs[i].Name = strTabNames[i];
                tabs[i].Padding = new Padding(6);
                tabControl.TabPages.Add(tabs[i]);
            }

            // Visibility tab: tree and buttons
            m_TreeVisibility = DockIn(tabs[0], new TreeView(), "m_TreeVisibility", DockStyle.Fill, 100);
            m_TreeVisibility.CheckBoxes = true;
            m_TreeVisibility.AfterCheck += new TreeViewEventHandler(TreeVisibility_AfterCheck);
            Panel panel = DockIn(tabs[0], new Panel(), "m_PanelVisibilityButtons", DockStyle.Right, 104);
            MakeButton(panel, "m_ButtonShowAll", "Show all", 8, 0, delegate { ChangeVisibility(m_Manager.ShowAll); });
            MakeButton(panel, "m_ButtonHideAll", "Hide all", 8, 32, delegate { ChangeVisibility(m_Manager.HideAll); });

            // My Menu tab: tree, buttons and list from left to right
            m_ListMyMenu = DockIn(tabs[1], new ListBox(), "m_ListMyMenu", DockStyle.Fill, 100);
            panel = DockIn(tabs[1], new Panel(), "m_PanelMyMenuButtons", DockStyle.Left, 106);
            MakeButton(panel, "m_ButtonMyMenuAdd", "Add >", 8, 0, new EventHandler(ButtonMyMenuAdd_Click));
            MakeButton(panel, "m_ButtonMyMenuRemove", "< Remove", 8, 32, delegate { m_Manager.Remove(GetSelectedPositions(m_ListMyMenu)); RefreshMyMenuList(-1); });
            MakeButton(panel, "m_ButtonMyMenuUp", "Up", 8, 64, delegate { MoveMyMenuItem(-1); });
            MakeButton(panel, "m_ButtonMyMenuDown", "Down", 8, 96, delegate { MoveMyMenuItem(1); });
            MakeButton(panel, "m_ButtonMyMenuRemoveAll", "Remove all", 8, 128, delegate { m_Manager.RemoveAll(); RefreshMyMenuList(-1); });
            m_TreeMyMenu = DockIn(tabs[1], new TreeView(), "m_TreeMyMenu", DockStyle.Left, 330);

            // Parameter personalization tab: tree, buttons, list and details from left to right
            m_ListParameters = DockIn(tabs[2], new ListBox(), "m_ListParameters", DockStyle.Fill, 100);
            m_ListParameters.SelectedIndexChanged += delegate { ShowSelectedParameter(); };
            panel = DockIn(tabs[2], new Panel(), "m_PanelDetails", DockStyle.Right, 200);
            m_TextLabel = MakeField(panel, new TextBox(), "m_TextLabel", "Label", 0);
            m_TextLabel.KeyPress += new KeyPressEventHandler(LabelOrUnit_KeyPress);
            m_ComboUnit = MakeField(panel, new ComboBox(), "m_ComboUnit", "Unit", 28);
            m_ComboUnit.DropDownStyle = ComboBoxStyle.DropDown;
            m_ComboUnit.Items.AddRange(m_Manager.standardUnits.ToArray());
            m_ComboUnit.KeyPress += new KeyPressEventHandler(LabelOrUnit_KeyPress);
            m_NumMultiplier = MakeNumber(panel, "m_NumMultiplier", "Multiplier", 56, 1, ushort.MaxValue, 0);
            m_NumDivider = MakeNumber(panel, "m_NumDivider", "Divider", 84, 1, ushort.MaxValue, 0);
            m_NumOffset = MakeNumber(panel, "m_NumOffset", "Offset", 112, -32768, 32767, 2);
            m_TextCurrentValue = MakeField(panel, new TextBox(), "m_TextCurrentValue", "Current value", 140);
            m_TextCurrentValue.ReadOnly = true;
            m_TextResultValue = MakeField(panel, new TextBox(), "m_TextResultValue", "Result value", 168);
            m_TextResultValue.ReadOnly = true;
            m_ButtonValidate = MakeButton(panel, "m_ButtonValidate", "Validate", 102, 200, new EventHandler(ButtonValidate_Click));
            panel = DockIn(tabs[2], new Panel(), "m_PanelParametersButtons", DockStyle.Left, 106);
            MakeButton(panel, "m_ButtonParamAdd", "Add >", 8, 0, new EventHandler(ButtonParamAdd_Click));
            MakeButton(panel, "m_ButtonParamRemove", "< Remove", 8, 32, delegate { m_Manager.RemoveFromParameterTabTargetZone(GetSelectedPositions(m_ListParameters)); RefreshParametersList(-1); });
            MakeButton(panel, "m_ButtonParamRemoveAll", "Remove all", 8, 64, new EventHandler(ButtonParamRemoveAll_Click));
            m_TreeParameters = DockIn(tabs[2], new TreeView(), "m_TreeParameters", DockStyle.Left, 250);
            foreach (ListBox list in new ListBox[] { m_ListMyMenu, m_ListParameters })
            {
                list.SelectionMode = SelectionMode.MultiExtended;
                list.IntegralHeight = false;
            }
            foreach (TreeView tree in new TreeView[] { m_TreeVisibility, m_TreeMyMenu, m_TreeParameters })
            {
                tree.HideSelection = false;
            }

            // PCD state, then OK and Cancel at the bottom right
            panel = DockIn(this, new Panel(), "m_PanelBottom", DockStyle.Bottom, 76);
            string[] strPcdNames = { "m_CheckKeypad", "m_CheckModbus", "m_CheckCANopen", "m_CheckCommunication" };
            string[] strPcdTexts = { "Keypad protected", "Modbus protected", "CANopen protected", "Communication protected" };
            PersonalisationHMIDataManager.PCDState[] ePcdFlags = { PersonalisationHMIDataManager.PCDState.KeypadProtected,
                PersonalisationHMIDataManager.PCDState.ModbusProtected, PersonalisationHMIDataManager.PCDState.CANopenProtected,
                PersonalisationHMIDataManager.PCDState.CommunicationProtected };
            m_PcdChecks = new CheckBox[strPcdNames.Length];
            for (int i = 0; i < m_PcdChecks.Length; i++)
            {
                m_PcdChecks[i] = Place(panel, new CheckBox(), strPcdNames[i], strPcdTexts[i], 8 + 190 * i, 8, 186, 24);
                m_PcdChecks[i].Tag = ePcdFlags[i];
                m_PcdChecks[i].CheckedChanged += new EventHandler(PcdCheck_CheckedChanged);
            }
            panel = DockIn(panel, new Panel(), "m_PanelOkCancel", DockStyle.Bottom, 40);
            panel = DockIn(panel, new Panel(), "m_PanelOkCancelRight", DockStyle.Right, 200);
            m_ButtonOk = MakeButton(panel, "m_ButtonOk", "OK", 8, 6, new EventHandler(ButtonOk_Click));
            m_ButtonCancel = MakeButton(panel, "m_ButtonCancel", "Cancel", 104, 6, new EventHandler(ButtonCancel_Click));
            AcceptButton = m_ButtonOk;
            CancelButton = m_ButtonCancel;
            ResumeLayout(false);
        }

        /// <summary>
        /// Builds the trees and lists through the manager and puts them in the controls
        /// </summary>
        private void FillFromManager()
        {
            HMINode rootVisibility = m_Manager.Build();
            // BuildMyMenu takes its subtree out of the visibility tree, so both run before the trees are filled
            HMINode rootMyMenu = (rootVisibility != null) ? m_Manager.BuildMyMenu() : null;
            HMINode rootParameters = m_Manager.BuildParametersTabTreeViewMenu();
            m_Manager.InitMyMenuParamList();

            TreeView[] trees = new TreeView[] { m_TreeVisibility, m_TreeMyMenu, m_TreeParameters };
            HMINode[] roots = new HMINode[] { rootVisibility, rootMyMenu, rootParameters };
            for (int i = 0; i < trees.Length; i++)
            {
                if (roots[i] != null)
                {
                    trees[i].Nodes.Add(roots[i]);
                    roots[i].Expand();
                }
            }
            m_Manager.TreeHMIVisibility = m_TreeVisibility;

            // checking a box sets its flag again, which leaves the state read from the attribute unchanged
            PersonalisationHMIDataManager.PCDState ePcd = m_Manager.UpdatePCDStateFromAttribute();
            foreach (CheckBox check in m_PcdChecks)
            {
                PersonalisationHMIDataManager.PCDState eFlag = (PersonalisationHMIDataManager.PCDState)check.Tag;
                check.Checked = ((ePcd & eFlag) == eFlag);
            }
            RefreshChecks(m_TreeVisibility.Nodes);
            RefreshMyMenuList(-1);
            RefreshParametersList(-1);
        }

        #endregion

        #region Lists and trees helpers

        /// <summary>
        /// Sets the check marks of visibility nodes and of their children recursively from their hidden status
        /// (the AfterCheck events this raises have no user action, so they are ignored)
        /// </summary>
        /// <param name="nodes">the nodes to refresh</param>
        private static void RefreshChecks(TreeNodeCollection nodes)
        {
            foreach (TreeNode node in nodes)
            {
                HMINode hmiNode = node as HMINode;
                if (hmiNode != null && hmiNode.Checked == hmiNode.ParamStatusPty.IsHidden())
                {
                    hmiNode.Checked = !hmiNode.ParamStatusPty.IsHidden();
                }
                RefreshChecks(node.Nodes);
            }
        }

        /// <summary>
        /// Fills a list box with the My Menu text of each HMI item
        /// </summary>
        /// <param name="list">the list box</param>
        /// <param name="lDatas">the HMI items</param>
        /// <param name="iSelect">index to select afterwards, -1 for none</param>
        private static void FillList(ListBox list, List<HMIData> lDatas, int iSelect)
        {
            list.BeginUpdate();
            list.Items.Clear();
            foreach (HMIData data in lDatas)
            {
                list.Items.Add(HMIData.BuildMyMenuText(data));
            }
            if (iSelect >= 0 && iSelect < list.Items.Count)
            {
                list.SelectedIndex = iSelect;
            }
            list.EndUpdate();
        }

        /// <summary>
        /// Refreshes the My Menu list from the manager
        /// </summary>
        private void RefreshMyMenuList(int iSelect)
        {
            FillList(m_ListMyMenu, m_Manager.GetMyMenuList(), iSelect);
        }

        /// <summary>
        /// Refreshes the personalized parameters list from the manager, then the details fields
        /// </summary>
        /// <param name="iSelect">index to select afterwards, -1 for none</param>
        private void RefreshParametersList(int iSelect)
        {
            FillList(m_ListParameters, m_Manager.GetPersonalizedParametersList(), iSelect);
            ShowSelectedParameter();
        }

        /// <summary>
        /// Gets the positions of the selected items of a list, sorted
        /// </summary>
        private static List<int> GetSelectedPositions(ListBox list)
        {
            List<int> lSelected = new List<int>();
            foreach (int iIndex in list.SelectedIndices)
            {
                lSelected.Add(iIndex);
            }
            lSelected.Sort();
            return lSelected;
        }

        /// <summary>
        /// Gets the HMI item of the node selected in a tree, or null when none is selected or the
        /// target list is full (the user is then told so)
        /// </summary>
        private HMIData GetDataToAdd(TreeView tree, bool bListFull, string strFullMessage)
        {
            HMINode node = tree.SelectedNode as HMINode;
            if (node != null && bListFull)
            {
                MessageBox.Show(this, strFullMessage, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return null;
            }
            return (node != null) ? node.ParamStatusPty : null;
        }

        #endregion

        #region Visibility tab

        /// <summary>
        /// Shows or hides the node checked or unchecked by the user
        /// </summary>
        private void TreeVisibility_AfterCheck(object sender, TreeViewEventArgs e)
        {
            HMINode node = e.Node as HMINode;
            if (e.Action != TreeViewAction.Unknown && node != null)
            {
                ChangeVisibility(delegate
                {
                    if (node.Checked)
                    {
                        m_Manager.Show(node);
                    }
                    else
                    {
                        m_Manager.Hide(node);
                    }
                });
            }
        }

        /// <summary>
        /// Runs a visibility change of the manager unless one is running (the manager pumps messages
        /// during long walks), then refreshes the check marks and the My Menu list it may change
        /// </summary>
        /// <param name="change">the change to run</param>
        private void ChangeVisibility(MethodInvoker change)
        {
            if (m_bUpdating)
            {
                return;
            }
            m_bUpdating = true;
            try
            {
                change();
            }
            finally
            {
                m_bUpdating = false;
            }
            RefreshChecks(m_TreeVisibility.Nodes);
            RefreshMyMenuList(-1);
        }

        #endregion

        #region My Menu tab

        /// <summary>
        /// Adds the selected tree item at the end of My Menu, refused when My Menu is full
        /// </summary>
        private void ButtonMyMenuAdd_Click(object sender, EventArgs e)
        {
            HMIData data = GetDataToAdd(m_TreeMyMenu, m_Manager.IsMyMenuListFull(), "My Menu is full.");
            if (data != null)
            {
                int iPosition = m_ListMyMenu.Items.Count;
                m_Manager.Add(data, iPosition);
                RefreshMyMenuList(iPosition);
            }
        }

        /// <summary>
        /// Swaps the selected My Menu item with its neighbour
        /// </summary>
        /// <param name="iStep">-1 for up, 1 for down</param>
        private void MoveMyMenuItem(int iStep)
        {
            int iIndex = m_ListMyMenu.SelectedIndex;
            if (iIndex >= 0 && m_Manager.SwapMyMenuElement(iIndex, iIndex + iStep))
            {
                RefreshMyMenuList(iIndex + iStep);
            }
        }

        #endregion

        #region Parameter personalization tab

        /// <summary>
        /// Adds the selected tree parameter at the end of the personalized parameters, refused when the list is full
        /// </summary>
        private void ButtonParamAdd_Click(object sender, EventArgs e)
        {
            HMIData data = GetDataToAdd(m_TreeParameters, m_Manager.IsPersonalizedParamListFull(), "The personalized parameters list is full.");
            if (data != null)
            {
                int iPosition = m_ListParameters.Items.Count;
                m_Manager.AddToParameterTabTargetZone(data, iPosition);
                RefreshParametersList(iPosition);
            }
        }

        /// <summary>
        /// Removes all the personalized parameters
        /// </summary>
        private void ButtonParamRemoveAll_Click(object sender, EventArgs e)
        {
            m_Manager.UpdatePersonalizedParametersOnRemoveAll();
            m_Manager.PersonalizedParamDico.Clear();
            m_Manager.ListOfPersonalizedParam.Clear();
            RefreshParametersList(-1);
        }

        /// <summary>
        /// Fills the details fields from the entry of the parameter selected in the list (empty and disabled when none)
        /// </summary>
        private void ShowSelectedParameter()
        {
            m_SelectedEntry = null;
            int iIndex = m_ListParameters.SelectedIndex;
            List<HMIData> lParams = m_Manager.GetPersonalizedParametersList();
            if (iIndex >= 0 && iIndex < lParams.Count)
            {
                string strKey = lParams[iIndex].GetParameterAddress().ToString();
                if (m_Manager.PersonalizedParamDico.ContainsKey(strKey))
                {
                    m_SelectedEntry = m_Manager.PersonalizedParamDico[strKey];
                }
            }
            ParameterPersonalizationDetails entry = m_SelectedEntry;
            m_TextLabel.Text = (entry != null) ? entry.CustomizedPrmLabel : "";
            m_ComboUnit.Text = (entry != null) ? entry.CustomizedPrmUint : "";
            m_NumMultiplier.Value = Clamp(m_NumMultiplier, (entry != null) ? entry.Multiplier : 1);
            m_NumDivider.Value = Clamp(m_NumDivider, (entry != null) ? entry.Divider : 1);
            m_NumOffset.Value = Clamp(m_NumOffset, (entry != null) ? entry.Offset : 0);
            m_TextCurrentValue.Text = (entry != null) ? entry.ParameterCurrentValue.ToString() : "";
            foreach (Control control in new Control[] { m_TextLabel, m_ComboUnit, m_NumMultiplier, m_NumDivider, m_NumOffset, m_ButtonValidate })
            {
                control.Enabled = (entry != null);
            }
            UpdateResultValue();
        }

        /// <summary>
        /// Brings a value inside the range of a NumericUpDown
        /// </summary>
        private static decimal Clamp(NumericUpDown num, double dValue)
        {
            decimal dRes = (decimal)Math.Max(Math.Min(dValue, (double)num.Maximum), (double)num.Minimum);
            return Math.Round(dRes, num.DecimalPlaces);
        }

        /// <summary>
        /// Computes the result value of the selected parameter: current x multiplier / divider + offset
        /// </summary>
        private double ComputeResultValue()
        {
            double dCurrent = (m_SelectedEntry != null) ? m_SelectedEntry.ParameterCurrentValue : 0;
            return dCurrent * (double)m_NumMultiplier.Value / (double)m_NumDivider.Value + (double)m_NumOffset.Value;
        }

        /// <summary>
        /// Shows the result value of the selected parameter
        /// </summary>
        private void UpdateResultValue()
        {
            m_TextResultValue.Text = (m_SelectedEntry != null) ? ComputeResultValue().ToString() : "";
        }

        /// <summary>
        /// Lets through only letters, digits, the manager's key characters and control keys
        /// </summary>
        private void LabelOrUnit_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!char.IsControl(e.KeyChar) && !char.IsLetterOrDigit(e.KeyChar)
                && !m_Manager.keyCharacters.Contains(e.KeyChar.ToString()))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Stores the fields into the entry of the selected parameter and marks it validated
        /// </summary>
        private void ButtonValidate_Click(object sender, EventArgs e)
        {
            if (m_SelectedEntry == null)
            {
                return;
            }
            m_SelectedEntry.CustomizedPrmLabel = m_TextLabel.Text;
            m_SelectedEntry.CustomizedPrmUint = m_ComboUnit.Text;
            m_SelectedEntry.Multiplier = (ushort)m_NumMultiplier.Value;
            m_SelectedEntry.Divider = (ushort)m_NumDivider.Value;
            m_SelectedEntry.Offset = (double)m_NumOffset.Value;
            m_SelectedEntry.ParamResultValue = ComputeResultValue();
            m_SelectedEntry.IsValidated = true;
            UpdateResultValue();
        }

        #endregion

        #region PCD state, OK and Cancel

        /// <summary>
        /// Sets or clears the check box's flag in the manager's PCD state
        /// </summary>
        private void PcdCheck_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox check = (CheckBox)sender;
            PersonalisationHMIDataManager.PCDState eFlag = (PersonalisationHMIDataManager.PCDState)check.Tag;
            if (check.Checked)
            {
                m_Manager.CurrentPCDState |= eFlag;
            }
            else
            {
                m_Manager.CurrentPCDState &= ~eFlag;
            }
        }

        /// <summary>
        /// Applies the changes (after confirmation when some parameters are not validated) and closes
        /// </summary>
        private void ButtonOk_Click(object sender, EventArgs e)
        {
            if (!m_Manager.IsAllPersonalizedParametersAreValidated()
                && MessageBox.Show(this, Properties.Resources.ALL_ARE_NOT_VALIDATED, Text,
                                   MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
            {
                return;
            }
            try
            {
                m_Manager.UpdatePersonalizedParameters();
                m_Manager.Apply();
                m_eResult = ModalResult.mrOk;
            }
            catch (Exception)
            {
                m_eResult = ModalResult.mrCancel;
            }
            bool bApplied = (m_eResult == ModalResult.mrOk);
            MessageBox.Show(this, bApplied ? Properties.Resources.PARAM_VALIDATED : Properties.Resources.PARAM_VALIDATION_FAILED,
                            Text, MessageBoxButtons.OK, bApplied ? MessageBoxIcon.Information : MessageBoxIcon.Error);
            CloseWith(m_eResult);
        }

        /// <summary>
        /// Drops the changes and closes
        /// </summary>
        private void ButtonCancel_Click(object sender, EventArgs e)
        {
            m_Manager.Cancel();
            CloseWith(ModalResult.mrCancel);
        }

        /// <summary>
        /// Ends the dialog with an answer
        /// </summary>
        /// <param name="eResult">the answer</param>
        private void CloseWith(ModalResult eResult)
        {
            m_eResult = eResult;
            m_bDone = true;
            DialogResult = (eResult == ModalResult.mrOk) ? DialogResult.OK : DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Closing the window otherwise than by OK or Cancel drops the changes
        /// </summary>
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            if (!m_bDone)
            {
                m_bDone = true;
                m_eResult = ModalResult.mrCancel;
                m_Manager.Cancel();
            }
            base.OnFormClosed(e);
        }

        #endregion
    }
}
