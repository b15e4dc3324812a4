/*
 * Tests of PersonalisationHMIDataManager and the personalisation screen against a Drive fixture.
 * They check the keypad visibility tree that Build makes and how Hide, Show, HideAll and ShowAll
 * change hidden state, twins and My Menu. They also check how the PCD protection state follows its
 * attribute and what Apply writes to the drive file. Most tests build a manager, act on nodes
 * found by ident path, call Apply, then read the saved values back through Reload. The My Menu
 * group is read from the live kernel instead. The screen tests open the modal dialog and let
 * Drive.AnswerScreen close it with OK or Cancel.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ArchitectureLayer.Architecture;
using Xunit;
using PCDState = ATV32Personalisation.PersonalisationHMIDataManager.PCDState;
using ModalResult = ATV32Personalisation.ATV32PersonalisationScreen.ModalResult;

namespace ATV32Personalisation.Tests
{
    /// <summary>
    /// The keypad visibility tree, its changes, the PCD state and what Apply saves, through the data manager
    /// </summary>
    public class VisibilityTests
    {
        /// <summary>
        /// The node at the end of a path of HMI idents
        /// </summary>
        internal static HMINode Node(TreeNode parent, params string[] strPath)
        {
            // Single throws when no child, or more than one, has the ident, so a wrong path fails
            // the test at once instead of yielding null.
            foreach (string strId in strPath)
            {
                parent = parent.Nodes.Cast<HMINode>().Single(n => n.ParamStatusPty.GetHMIIdentName() == strId);
            }
            return (HMINode)parent;
        }

        private static string[] Ids(TreeNode parent)
        {
            return parent.Nodes.Cast<HMINode>().Select(n => n.ParamStatusPty.GetHMIIdentName()).ToArray();
        }

        private static IEnumerable<HMINode> Below(TreeNode parent)
        {
            // Depth-first walk that yields every descendant, each before its own children, and
            // leaves out the starting node.
            return parent.Nodes.Cast<HMINode>().SelectMany(n => new[] { n }.Concat(Below(n)));
        }

        private static bool Hidden(HMINode node)
        {
            return node.ParamStatusPty.IsHidden();
        }

        internal static string Atb(IKernel kernel, string strCfg, string strPrm, string strAtb)
        {
            return ParameterTool.GetAttribute(strCfg, strPrm, strAtb, kernel).AsString();
        }

        private static string[] MyMenuGroup(IKernel kernel)
        {
            // The group's parameter ids, in their order, show what the keypad's My Menu will list.
            return ParameterTool.GetGroup("ParametersListDataSources.TVMenu.MyMenu", kernel).GetParameters().Select(p => p.Id).ToArray();
        }

        [Fact]
        public void BuildKeepsProtectableItemsSortedWithTwinsAndHiddenState()
        {
            PersonalisationHMIDataManager manager = new PersonalisationHMIDataManager(new Drive().Kernel);
            HMINode root = manager.Build();
            // The root holds only menus, in this order.
            Assert.Equal(new[] { "V0_MenuReference", "V0_SimplyStart", "V0_FullMenu" }, Ids(root));
            // I_TCC left out: TCC has no TCC_Protect
            Assert.Equal(new[] { "I_ACC", "I_DEC" }, Ids(Node(root, "V0_SimplyStart")));
            // Items come before the MotorControl submenu.
            Assert.Equal(new[] { "I_ACC", "I_DEC", "I_HSP", "I_LSP", "V0_MotorControl" }, Ids(Node(root, "V0_FullMenu")));
            // An item that appears under two menus is a twin, so ACC and DEC each appear twice;
            // they are sorted because the list order is not part of the check.
            Assert.Equal(new[] { "ACC", "ACC", "DEC", "DEC" }, manager.SharedList.Select(n => n.ParamStatusPty.GetIdentName()).OrderBy(s => s));
            // GetSharedItems answers only the other copy, never the node passed in.
            Assert.Same(Node(root, "V0_FullMenu", "I_ACC"), Assert.Single(manager.GetSharedItems(Node(root, "V0_SimplyStart", "I_ACC"))));
            // LSP starts hidden from the state read at build time, while HSP starts shown.
            Assert.True(Hidden(Node(root, "V0_FullMenu", "I_LSP")));
            Assert.False(Hidden(Node(root, "V0_FullMenu", "I_HSP")));
        }

        [Fact]
        public void HideTakesTheTwinOutOfMyMenuAndKeepsForbiddenMenus()
        {
            Drive drive = new Drive();
            // BuildManager keeps the built tree in m_RootVisibility, so the nodes the test finds
            // are the ones the manager changes.
            PersonalisationHMIDataManager manager = drive.BuildManager();
            HMINode root = drive.m_RootVisibility;
            HMINode acc = Node(root, "V0_SimplyStart", "I_ACC");
            HMINode fullAcc = Assert.Single(manager.GetSharedItems(acc));
            // The FullMenu copy of ACC is the first My Menu entry before the hide.
            Assert.Equal(0, fullAcc.ParamStatusPty.GetMyMenuPos());
            // Hiding one copy of ACC hides its twin as well and takes it out of My Menu. HSP then
            // moves up to position 0. The sibling DEC stays as it was.
            manager.Hide(acc);
            // MenuReference is a forbidden menu, and Hide leaves it shown.
            manager.Hide(Node(root, "V0_MenuReference"));
            Assert.True(Hidden(acc) && Hidden(fullAcc));
            Assert.False(Hidden(Node(root, "V0_SimplyStart", "I_DEC")));
            Assert.False(fullAcc.ParamStatusPty.IsInMyMenu());
            HMIData hsp = Assert.Single(manager.GetMyMenuList());
            Assert.Equal("HSP", hsp.GetIdentName());
            Assert.Equal(0, hsp.GetMyMenuPos());
            Assert.False(Hidden(Node(root, "V0_MenuReference")));
        }

        [Fact]
        public void ShowUnhidesTheParentsOfAnItemAndTheChildrenOfAMenu()
        {
            PersonalisationHMIDataManager manager = new PersonalisationHMIDataManager(new Drive().Kernel);
            HMINode full = Node(manager.Build(), "V0_FullMenu");
            HMINode motor = Node(full, "V0_MotorControl");
            HMINode ith = Node(motor, "I_ITH");
            // Hide marks each node only; hiding the menu first and the item last shows that a
            // later Show has to undo the ancestors too.
            manager.Hide(full);
            manager.Hide(motor);
            manager.Hide(ith);
            Assert.True(Hidden(full) && Hidden(motor) && Hidden(ith));
            // Showing an item unhides every menu above it, but not its siblings, so LSP stays
            // hidden.
            manager.Show(ith);
            Assert.False(Hidden(ith) || Hidden(motor) || Hidden(full));
            Assert.True(Hidden(Node(full, "I_LSP")));
            // Showing a menu unhides its children.
            manager.Show(full);
            Assert.False(Hidden(Node(full, "I_LSP")));
        }

        [Fact]
        public void HideAllHidesTheTreeAndEmptiesMyMenuShowAllShowsIt()
        {
            Drive drive = new Drive();
            PersonalisationHMIDataManager manager = drive.BuildManager();
            HMINode root = drive.m_RootVisibility;
            manager.HideAll();
            // forbidden menus left aside: Hide keeps them, HideAll's walk does not look
            Assert.All(Below(root).Where(n => !n.ParamStatusPty.Forbidden), n => Assert.True(Hidden(n)));
            // HideAll also empties My Menu, since no shown item is left to list.
            Assert.Empty(manager.GetMyMenuList());
            manager.ShowAll();
            Assert.All(Below(root), n => Assert.False(Hidden(n)));
        }

        [Fact]
        public void HideLeavesThePersonalisedParametersAlone()
        {
            Drive drive = new Drive();
            PersonalisationHMIDataManager manager = drive.BuildManager();
            // The personalised parameter list is indexed separately from the tree; the same object
            // must still be at index 0 after the hide.
            HMIData acc = manager.GetPersonalizedParam(0);
            Assert.Equal("ACC", acc.GetIdentName());
            manager.Hide(Node(drive.m_RootVisibility, "V0_SimplyStart", "I_ACC"));
            Assert.Same(acc, manager.GetPersonalizedParam(0));
        }

        [Fact]
        public void PcdStateFollowsTheAttributeAndApplyWritesItBack()
        {
            Drive drive = new Drive();
            PersonalisationHMIDataManager manager = drive.BuildManager();
            // Once the tree is built, the PCD state is read from the RAM configuration's PCD
            // value.
            Assert.Equal(PCDState.KeypadProtected, manager.UpdatePCDStateFromAttribute());
            // After the attribute changes, CurrentPCDState reflects it with no further update
            // call.
            ParameterTool.GetAttribute("RAM", "PCD", "Value", drive.Kernel).ChangeFrom(this, 0x48);
            Assert.Equal(PCDState.ModbusProtected | PCDState.CANopenProtected, manager.CurrentPCDState);
            manager.CurrentPCDState = PCDState.KeypadProtected | PCDState.CommunicationProtected;
            // Apply writes the chosen flags back as the PCD value; Reload reads the file again, so
            // the check sees the saved value 514.
            manager.Apply();
            Assert.Equal("514", Atb(drive.Reload(), "RAM", "PCD", "Value"));
        }

        [Fact]
        public void PcdStateIsNoneBeforeTheTreeIsBuilt()
        {
            // With no tree built, the state is None whatever the attribute holds.
            Assert.Equal(PCDState.None, new PersonalisationHMIDataManager(new Drive().Kernel).UpdatePCDStateFromAttribute());
        }

        [Fact]
        public void ApplySavesVisibilityProtectionMyMenuEntriesAndGroup()
        {
            Drive drive = new Drive();
            PersonalisationHMIDataManager manager = drive.BuildManager();
            manager.Hide(Node(drive.m_RootVisibility, "V0_SimplyStart", "I_ACC"));
            manager.Apply();
            IKernel saved = drive.Reload();
            // One hide is saved in two places: the item's Hidden flag in HMI_CONF and the matching
            // _Protect entry in HMI_PROTECTED_PARAMETERS.
            Assert.Equal("True", Atb(saved, "HMI_CONF", "I_ACC", "Hidden"));
            Assert.Equal("True", Atb(saved, "HMI_PROTECTED_PARAMETERS", "ACC_Protect", "Hidden"));
            // My Menu entries hold item ranks; only HSP's 12 remains, and the freed slot is
            // written as an empty string.
            Assert.Equal("12", Atb(saved, "HMI_CONF_MYMENU", "HMI_ENTRY_0", "HmiEntryId"));
            Assert.Equal("", Atb(saved, "HMI_CONF_MYMENU", "HMI_ENTRY_1", "HmiEntryId"));
            // The group is read from the live kernel, because Apply rebuilds it there as well as
            // saving.
            Assert.Equal(new[] { "HSP" }, MyMenuGroup(drive.Kernel));
        }

        [Fact]
        public void ApplyWritesMyMenuInItsOrder()
        {
            Drive drive = new Drive();
            PersonalisationHMIDataManager manager = drive.BuildManager();
            // SwapMyMenuElement answers true when both positions exist, and the two entries trade
            // places.
            Assert.True(manager.SwapMyMenuElement(0, 1));
            manager.Apply();
            IKernel saved = drive.Reload();
            // The saved entries follow the new order, HSP's rank 12 first and ACC's rank 10
            // second, and the group follows it too.
            Assert.Equal("12", Atb(saved, "HMI_CONF_MYMENU", "HMI_ENTRY_0", "HmiEntryId"));
            Assert.Equal("10", Atb(saved, "HMI_CONF_MYMENU", "HMI_ENTRY_1", "HmiEntryId"));
            Assert.Equal(new[] { "HSP", "ACC" }, MyMenuGroup(drive.Kernel));
        }

        [Fact]
        public void MyMenuGroupLeavesOutHiddenAndUnknownEntriesAndPutsOthersLast()
        {
            Drive drive = new Drive();
            // entry 0: LFR (not under FullMenu), 1: HSP, 2: LSP (hidden), 3: no such rank
            string[] strRanks = { "16", "12", "13", "99" };
            for (int i = 0; i < strRanks.Length; i++)
            {
                // Ranks are written straight into the kernel before the manager is built, so
                // InitMyMenuParamList reads them as if they came from the file.
                ParameterTool.GetAttribute("HMI_CONF_MYMENU", "HMI_ENTRY_" + i, "HmiEntryId", drive.Kernel).ChangeFromString(this, strRanks[i]);
            }
            drive.BuildManager().InitMyMenuParamList();
            // The hidden LSP and the unknown rank are dropped, and LFR, which is not under
            // FullMenu, goes after HSP.
            Assert.Equal(new[] { "HSP", "LFR" }, MyMenuGroup(drive.Kernel));
        }
    }

    /// <summary>
    /// The screen's OK and Cancel on the visibility
    /// </summary>
    public class VisibilityScreenTests
    {
        [Fact]
        public void OkAppliesAnItemUncheckedByTheUserAndAPcdFlag()
        {
            Drive drive = new Drive();
            using (ATV32PersonalisationScreen screen = new ATV32PersonalisationScreen(new PersonalisationHMIDataManager(drive.Kernel)))
            {
                // The search includes child controls, since the tree view sits inside nested
                // containers.
                TreeView tree = (TreeView)screen.Controls.Find("m_TreeVisibility", true)[0];
                // The handler runs once the dialog is on screen, so the tree is already filled
                // when the node is selected.
                screen.Shown += delegate
                {
                    // the Space key on the selected node, as the user toggles its check box
                    tree.SelectedNode = VisibilityTests.Node(tree.Nodes[0], "V0_SimplyStart", "I_ACC");
                    // OnKeyDown is protected, so reflection raises the key press that toggles the
                    // selected node's check box as a user would.
                    typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance)
                        .Invoke(tree, new object[] { new KeyEventArgs(Keys.Space) });
                    ((CheckBox)screen.Controls.Find("m_CheckCANopen", true)[0]).Checked = true;
                };
                // With true, AnswerScreen closes the dialog by OK, so the screen applies the
                // changes.
                Drive.AnswerScreen(true, () => screen.ShowDialog());
                Assert.Equal(ModalResult.mrOk, screen.Result);
            }
            IKernel saved = drive.Reload();
            Assert.Equal("True", VisibilityTests.Atb(saved, "HMI_CONF", "I_ACC", "Hidden"));
            // The CANopen check box reaches the saved PCD value, which becomes 66.
            Assert.Equal("66", VisibilityTests.Atb(saved, "RAM", "PCD", "Value"));
        }

        [Fact]
        public void CancelOfTheModalScreenWritesNothing()
        {
            Drive drive = new Drive();
            // The file's bytes before and after are compared to show that Cancel saves nothing.
            byte[] before = File.ReadAllBytes(drive.m_strFile);
            ModalResult eResult = ModalResult.mrOk;
            // ShowModal builds its own manager from the kernel and returns the dialog's result.
            Drive.AnswerScreen(false, () => eResult = ATV32PersonalisationScreen.ShowModal(drive.Kernel, null));
            Assert.Equal(ModalResult.mrCancel, eResult);
            Assert.Equal(before, File.ReadAllBytes(drive.m_strFile));
        }

        [Fact]
        public void OkAnswersCancelWhenTheModelCannotBeSaved()
        {
            Drive drive = new Drive();
            // With the drive file deleted, saving fails, so OK must come back as Cancel.
            File.Delete(drive.m_strFile);
            ModalResult eResult = ModalResult.mrOk;
            Drive.AnswerScreen(true, () => eResult = ATV32PersonalisationScreen.ShowModal(drive.Kernel, null));
            Assert.Equal(ModalResult.mrCancel, eResult);
        }
    }
}
