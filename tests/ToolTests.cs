/*
 * Unit tests for the static helpers. They cover ParameterTool lookups in a drive's kernel and
 * their null answers, BitField bit operations and bit positions, HMINode search, paths and clones
 * in the built keypad tree, and the mapping from an HMI file name to a configuration name. Each
 * test makes its own Drive, so the tests share no state.
 */
using ArchitectureLayer.Architecture;
using Xunit;

namespace ATV32Personalisation.Tests
{
    public class ToolTests
    {
        [Fact]
        public void ParameterToolFindsElementsOrAnswersNull()
        {
            Drive drive = new Drive();
            // Lookups go by configuration id, then parameter id; the fixture's RAM configuration
            // holds ten parameters.
            Assert.Equal(10, ParameterTool.GetConfiguration("RAM", drive.Kernel).GetParameters().Count);
            Assert.Equal("ACC", ParameterTool.GetParameter("RAM", "ACC", drive.Kernel).Id);
            // A parameter can also be found from a single "CFG#...|PRM#..." path, resolved against
            // the parameter manager instead of the kernel.
            Assert.Equal("HSP", ParameterTool.GetParameter("CFG#RAM|PRM#HSP", ParameterTool.GetParameterManager(drive.Kernel)).Id);
            // Attribute values are compared through AsString, so the Modbus address comes back as
            // the text "3104".
            Assert.Equal("3104", ParameterTool.GetAttribute("RAM", "HSP", "mbAddress", drive.Kernel).AsString());
            Assert.Equal("Acceleration", ParameterTool.RetrieveAttributeFromParameter("CFG#RAM|PRM#ACC", "ShortLabel", drive.Kernel));
            Assert.Equal("HmiMenu_V0_MotorControl", ParameterTool.GetGroup("HmiMenu_V0_MotorControl", drive.Kernel).Id);

            // Each lookup answers null for an unknown configuration, parameter, attribute, path or
            // group rather than throwing.
            Assert.Null(ParameterTool.GetConfiguration("NONE", drive.Kernel));
            Assert.Null(ParameterTool.GetParameter("RAM", "NONE", drive.Kernel));
            Assert.Null(ParameterTool.GetAttribute("NONE", "ACC", "Value", drive.Kernel));
            Assert.Null(ParameterTool.GetAttribute("RAM", "ACC", "NONE", ParameterTool.GetParameterManager(drive.Kernel)));
            Assert.Null(ParameterTool.RetrieveAttributeFromParameter("CFG#RAM|PRM#NONE", "ShortLabel", drive.Kernel));
            Assert.Null(ParameterTool.GetGroup("NONE", drive.Kernel));
            // A fresh Kernel holds no model, so even ids that the drive has give null.
            Kernel empty = new Kernel();
            Assert.Null(ParameterTool.GetConfiguration("RAM", empty));
            Assert.Null(ParameterTool.GetParameter("RAM", "ACC", empty));
            Assert.Null(ParameterTool.GetGroup("HmiMenu_V0_FullMenu", empty));
        }

        [Fact]
        public void BitFieldSetsAndReadsBits()
        {
            byte byValue = 0;
            // Enable returns the byte after setting the bit: 0x04 after bit 2, then 0x05 after bit
            // 0, and 0x04 | 0x05 is 0x05.
            Assert.Equal(0x05, BitField.Enable(ref byValue, 2) | BitField.Enable(ref byValue, 0));
            // Disable also returns the new value, so clearing bit 0 of 0x05 leaves 0x04.
            Assert.Equal(0x04, BitField.Disable(ref byValue, 0));
            Assert.True(BitField.IsTrue(byValue, 2));
            Assert.True(BitField.IsFalse(byValue, 1));
            Assert.True(BitField.IsTrue((ushort)0x8000, 15));
            Assert.True(BitField.IsTrue(0x80000000u, 31));
            // no overflow
            Assert.Equal(0, BitField.Enable(ref byValue, 8));
            // Bit 8 of a byte and bit 16 of a ushort read as false instead of wrapping round to
            // bit 0.
            Assert.False(BitField.IsTrue((byte)0xFF, 8));
            Assert.False(BitField.IsTrue((ushort)0xFFFF, 16));
            int iIndex = 0, iBit = 0;
            // Bit 10 lies in byte 1 at bit 2, since 10 = 1 * 8 + 2; with the last argument true
            // the bit is counted from the other end of the byte, 7 - 2 = 5.
            BitField.RetrievePosition(10, ref iIndex, ref iBit, false);
            Assert.Equal(new[] { 1, 2 }, new[] { iIndex, iBit });
            BitField.RetrievePosition(10, ref iIndex, ref iBit, true);
            Assert.Equal(new[] { 1, 5 }, new[] { iIndex, iBit });
        }

        [Fact]
        public void HMINodeSearchesTheTree()
        {
            Drive drive = new Drive();
            // FindHMI with a number searches the built tree by rank; 14 is the rank of the ITH
            // item.
            HMINode root = new PersonalisationHMIDataManager(drive.Kernel).Build();
            HMINode ith = root.FindHMI(14);
            Assert.Equal("I_ITH", ith.ParamStatusPty.GetHMIIdentName());
            // Find takes the name ITH, while the node's HMI ident name is I_ITH.
            Assert.Same(ith, root.Find("ITH"));
            Assert.Same(ith.Parent, root.FindHMI("V0_MotorControl"));
            // The path lists the menus above the node, top first, each followed by a backslash,
            // and leaves out the node itself.
            Assert.Equal("V0_ConfigurationMenu\\V0_FullMenu\\V0_MotorControl\\", HMINode.BuildCompletePathName(ith));
            Assert.Equal("", HMINode.BuildCompletePathName(root));
            // a menu is not found by rank, a missing ident at all
            Assert.Null(root.FindHMI(-1));
            Assert.Null(root.Find("TCC"));
            // a clone has its own status: hiding it leaves the original shown
            HMINode clone = (HMINode)ith.Clone();
            ith.Parent.Nodes.Add(clone);
            clone.SetInvisibleAspect(false);
            Assert.True(clone.ParamStatusPty.IsHidden());
            Assert.False(ith.ParamStatusPty.IsHidden());
        }

        [Fact]
        public void HMIConfigurationDependsOnTheFileName()
        {
            // An unmatched file name gives a message string, not null.
            Assert.Equal("HMI_CONF1", PersonalisationCte.GetConfigurationHMIFromFile("HMI2"));
            Assert.Equal("HMI_CONF", PersonalisationCte.GetConfigurationHMIFromFile("HMI1"));
            Assert.Equal("Unknown attribute !!", PersonalisationCte.GetConfigurationHMIFromFile(""));
        }
    }
}
