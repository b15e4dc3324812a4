/*
 * Drives PersonalisationHMIDataManager over a fresh copy of the drive's model data, first editing
 * slot attributes through ParameterTool where a test needs it. The jobs cover several steps:
 * loading the used slots into PersonalizedParamDico, keyed by address string; editing My Menu and
 * the parameters-tab list by index; and writing the validated entries back into the slots.
 * Drive.Reload checks those writes after the model is saved. The rules tests pin down which slot
 * wins for a repeated address and how unit codes and labels are read and written.
 */
using System.Collections.Generic;
using System.Linq;
using ArchitectureLayer.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;
using Xunit;

namespace ATV32Personalisation.Tests
{
    /// <summary>
    /// The personalised parameters (15 slots of the drive), My Menu and the parameters tab, through the manager
    /// on the drive's model data (slots 0 = ACC 9001, 1 = HSP 3104, 2 = LCR 3204 used, the others empty)
    /// </summary>
    public class PersonalisedParameterTests
    {
        #region Helpers

        /// <summary>
        /// The Value attribute of a slot's parameter
        /// </summary>
        private static IAttribute Slot(IKernel kernel, int iSlot, string strAlias)
        {
            // The group is looked up again on each call, so the attribute reflects any change made
            // since. An alias the group lacks gives null from GetParameter, and the call then
            // fails.
            return ParameterTool.GetGroup("PersonalizationParam" + iSlot, kernel).GetParameter(strAlias).GetAttribute("Value");
        }

        /// <summary>
        /// A slot as address|label|unit|multiplier|divider|offset
        /// </summary>
        private static string SlotText(IKernel kernel, int iSlot)
        {
            // A slot in its reset state reads "0|||1|1|0": address 0, empty label and unit,
            // multiplier 1, divider 1 and offset 0.
            return string.Join("|", new[] { "ParamAddress", "CustomizedPrmLabel", "CustomizedPrmUint", "Multiplier", "Divider", "Offset" }
                .Select(strAlias => Slot(kernel, iSlot, strAlias).AsString()));
        }

        private static string Idents(IEnumerable<HMIData> lData)
        {
            // For example, "ACC HSP" for My Menu as loaded.
            return string.Join(" ", lData.Select(data => data.GetIdentName()));
        }

        /// <summary>
        /// A parameter item outside the drive's data, to fill the lists up to their limits
        /// </summary>
        private static HMIData MakeData(string strId, uint iAddress)
        {
            // The same Parameter serves as both HMIParam and Param, with just the three attributes
            // the list code reads.
            Parameter param = new Parameter(strId, null);
            param.Attributes.Add("Hidden", new ExtendedAttribute(param, typeof(bool), "False", 1, null));
            param.Attributes.Add("ParamIdRef", new ExtendedAttribute(param, typeof(string), strId, 1, null));
            param.Attributes.Add("mbAddress", new ExtendedAttribute(param, typeof(uint), iAddress.ToString(), 1, null));
            HMIData data = new HMIData();
            data.HMIParam = param;
            data.Param = param;
            return data;
        }

        #endregion

        #region Jobs

        [Fact]
        public void ConstructorLoadsTheUsedSlotsByAddress()
        {
            Drive drive = new Drive();
            // The label and unit carry trailing NUL padding, which the manager strips (943, 948).
            Slot(drive.Kernel, 0, "CustomizedPrmLabel").ChangeFrom(this, "Ramp up\0\0");
            Slot(drive.Kernel, 0, "CustomizedPrmUint").ChangeFrom(this, "sec\0");
            PersonalisationHMIDataManager manager = new PersonalisationHMIDataManager(drive.Kernel);

            // Keys follow the slot order 0, 1, 2. The 15 groups are listed whether a slot is used
            // or not.
            Assert.Equal(new[] { "9001", "3104", "3204" }, manager.PersonalizedParamDico.Keys);
            Assert.Equal(15, manager.PersonalizedParamsGroupList.Count);
            ParameterPersonalizationDetails ppdAcc = manager.PersonalizedParamDico["9001"];
            Assert.Equal(9001u, ppdAcc.ParamAddress);
            Assert.Equal("Ramp up", ppdAcc.CustomizedPrmLabel);
            Assert.Equal(2, ppdAcc.Multiplier);
            Assert.Equal(1, ppdAcc.Divider);
            Assert.Equal(5.0, ppdAcc.Offset);   // raw 50, scale 0.1
            Assert.Equal(UnitType.Customized, ppdAcc.UnitType);
            Assert.Equal("sec", ppdAcc.CustomizedPrmUint);
            Assert.True(ppdAcc.IsValidated);
            Assert.Equal(UnitType.Standard, manager.PersonalizedParamDico["3104"].UnitType);   // 128 + 10
            Assert.Equal("Hz", manager.PersonalizedParamDico["3104"].CustomizedPrmUint);
            Assert.Equal(UnitType.Default, manager.PersonalizedParamDico["3204"].UnitType);
            Assert.Equal(10, manager.PersonalizedParamDico["3204"].Divider);
        }

        [Fact]
        public void MyMenuIsBuiltFromTheEntriesThenAddedSwappedAndRemoved()
        {
            Drive drive = new Drive();
            PersonalisationHMIDataManager manager = drive.BuildManager();
            List<HMIData> lMyMenu = manager.GetMyMenuList();
            // Only ACC and HSP are in My Menu in the model data, at positions 0 and 1.
            Assert.Equal("ACC HSP", Idents(lMyMenu));
            Assert.Equal(new[] { 0, 1 }, lMyMenu.Select(data => data.GetMyMenuPos()));

            HMIData dataDec = drive.m_RootMyMenu.Find("DEC").ParamStatusPty;
            // DEC goes in at index 2. The same item a second time, or the My Menu node's own data,
            // is refused.
            Assert.True(manager.Add(dataDec, 2));
            Assert.False(manager.Add(dataDec, 3));                       // already in
            Assert.False(manager.Add(drive.m_RootMyMenu.ParamStatusPty, 3));    // a menu
            // Swapping 0 and 2 exchanges ACC and DEC, and the positions stay 0, 1, 2. Index 3 is
            // past the three entries, so that swap fails.
            Assert.True(manager.SwapMyMenuElement(0, 2));
            Assert.False(manager.SwapMyMenuElement(0, 3));
            Assert.Equal("DEC HSP ACC", Idents(lMyMenu));
            Assert.Equal(new[] { 0, 1, 2 }, lMyMenu.Select(data => data.GetMyMenuPos()));

            // Indices 2 and 0 both refer to the list before removal, so ACC and DEC go and HSP
            // moves to position 0.
            manager.Remove(new List<int> { 2, 0 });
            Assert.Equal("HSP", Idents(lMyMenu));
            Assert.Equal(0, lMyMenu[0].GetMyMenuPos());
            Assert.False(dataDec.IsInMyMenu());

            HMIData dataHsp = lMyMenu[0];
            manager.RemoveAll();
            Assert.Empty(manager.GetMyMenuList());
            Assert.False(dataHsp.IsInMyMenu());
            // built again, the full menu is no longer in the visibility tree
            Assert.Null(manager.BuildMyMenu());
        }

        [Fact]
        public void MyMenuRefusesAnEntryPastTwentyFive()
        {
            PersonalisationHMIDataManager manager = new Drive().BuildManager();
            // Starting from the two loaded entries, 23 adds reach the limit of 25. The 26th add is
            // refused.
            for (int i = 2; i < 25; i++)
            {
                Assert.False(manager.IsMyMenuListFull());
                Assert.True(manager.Add(MakeData("X" + i, 0), i));
            }
            Assert.True(manager.IsMyMenuListFull());
            Assert.False(manager.Add(MakeData("X25", 0), 25));
            Assert.Equal(25, manager.GetMyMenuList().Count);
        }

        [Fact]
        public void ParametersTabMapsTheLoadedSlotsToTheirParameters()
        {
            Drive drive = new Drive();
            // LCR's displayed value is set before the build, so its current value reads 12.5
            // (1015).
            ParameterTool.GetAttribute("RAM", "LCR", "DisplayedValue", drive.Kernel).ChangeFrom(this, "12.5");
            PersonalisationHMIDataManager manager = drive.BuildManager();

            Assert.Equal("ACC HSP LCR", Idents(manager.ListOfPersonalizedParam));
            Assert.Equal("LCR", manager.GetPersonalizedParam(2).GetIdentName());
            ParameterPersonalizationDetails ppdAcc = manager.PersonalizedParamDico["9001"];
            Assert.Equal("ACC", ppdAcc.ParamId);
            Assert.Same(manager.ListOfPersonalizedParam[0].Param, ppdAcc.Parameter);
            Assert.Equal(3.0, ppdAcc.ParameterCurrentValue);
            Assert.Equal(11.0, ppdAcc.ParamResultValue);    // 3 x 2 / 1 + 5
            Assert.Equal(12.5, manager.PersonalizedParamDico["3204"].ParameterCurrentValue);
            Assert.Equal(1.25, manager.PersonalizedParamDico["3204"].ParamResultValue);    // 12.5 x 1 / 10 + 0
        }

        [Fact]
        public void ParametersTabAddsUnvalidatedEntriesUpToFifteen()
        {
            Drive drive = new Drive();
            PersonalisationHMIDataManager manager = drive.BuildManager();
            HMIData dataDec = drive.m_RootParameters.Find("DEC").ParamStatusPty;
            // Slot 3 is the first empty one. The second add of DEC is refused because DEC is
            // already listed.
            Assert.True(manager.AddToParameterTabTargetZone(dataDec, 3));
            Assert.False(manager.AddToParameterTabTargetZone(dataDec, 4));

            Assert.Same(dataDec, manager.GetPersonalizedParam(3));
            ParameterPersonalizationDetails ppdDec = manager.PersonalizedParamDico["9002"];
            // Without a slot, DEC takes its own label and unit, with multiplier 1, divider 1 and
            // offset 0. That gives the result 3 × 1 / 1 + 0 = 3.
            Assert.Equal("DEC|Deceleration|s|1|1|0|3|3", string.Join("|", ppdDec.ParamId, ppdDec.CustomizedPrmLabel, ppdDec.CustomizedPrmUint,
                ppdDec.Multiplier, ppdDec.Divider, ppdDec.Offset, ppdDec.ParameterCurrentValue, ppdDec.ParamResultValue));
            Assert.False(ppdDec.IsValidated);
            Assert.False(manager.IsAllPersonalizedParametersAreValidated());

            // Indices 4 to 14 fill the list to 15, and the next add is refused. Each item gets its
            // own address, since entries are keyed by address.
            for (int i = 4; i < 15; i++)
            {
                Assert.True(manager.AddToParameterTabTargetZone(MakeData("X" + i, (uint)(100 + i)), i));
            }
            Assert.True(manager.IsPersonalizedParamListFull());
            Assert.False(manager.AddToParameterTabTargetZone(MakeData("X15", 115), 15));
            Assert.Equal(15, manager.ListOfPersonalizedParam.Count);
        }

        [Fact]
        public void RemovingALoadedParameterRightAfterTheTabIsBuiltClearsItsSlot()
        {
            Drive drive = new Drive();
            PersonalisationHMIDataManager manager = drive.BuildManager();
            // Slot 0 is reset in the model, while HSP stays in slot 1. Only the list shifts, so
            // HSP becomes index 0.
            manager.RemoveFromParameterTabTargetZone(new List<int> { 0 });

            Assert.Equal("HSP LCR", Idents(manager.ListOfPersonalizedParam));
            Assert.False(manager.PersonalizedParamDico.ContainsKey("9001"));
            Assert.Equal("0|||1|1|0", SlotText(drive.Kernel, 0));
            Assert.Equal("3104", Slot(drive.Kernel, 1, "ParamAddress").AsString());
            Assert.Equal("HSP", manager.GetPersonalizedParam(0).GetIdentName());
        }

        [Fact]
        public void RemoveAllResetsEverySlotInTheModel()
        {
            Drive drive = new Drive();
            // The reset reaches the file only through SaveDataModel. The reloaded model then has
            // no used slot.
            drive.BuildManager().UpdatePersonalizedParametersOnRemoveAll();
            for (int i = 0; i < 15; i++)
            {
                Assert.Equal("0|||1|1|0", SlotText(drive.Kernel, i));
            }
            ParameterTool.SaveDataModel(drive.Kernel);
            Assert.Empty(new PersonalisationHMIDataManager(drive.Reload()).PersonalizedParamDico);
        }

        [Fact]
        public void UpdatePersonalizedParametersWritesTheValidatedEntriesInOrder()
        {
            Drive drive = new Drive();
            PersonalisationHMIDataManager manager = drive.BuildManager();
            // HSP is left out of the write and LCR gets the unit mA. The validated entries are
            // packed from slot 0, so ACC goes to slot 0, LCR to slot 1, and slot 2 is reset. The
            // reload shows that Apply saves the model to the file.
            manager.PersonalizedParamDico["3104"].IsValidated = false;
            manager.PersonalizedParamDico["3204"].CustomizedPrmUint = "mA";
            manager.UpdatePersonalizedParameters();
            manager.Apply();

            IKernel kernel = drive.Reload();
            Assert.Equal("9001|Ramp up|sec|2|1|50", SlotText(kernel, 0));    // offset 5 written raw with scale 0.1
            Assert.Equal("3204|Current|mA|1|10|0", SlotText(kernel, 1));
            Assert.Equal("0|||1|1|0", SlotText(kernel, 2));
            Assert.Equal(new[] { "64", "130", "0" }, new[] { 0, 1, 2 }.Select(i => Slot(kernel, i, "UnitCfg").AsString()));    // custom, 128 + index of "mA", reset
        }

        #endregion

        #region Rules

        [Fact]
        public void LoadingSkipsEmptyAndRepeatedAddressesAndReadsEveryUnitCode()
        {
            Drive drive = new Drive();
            // Slot 3 repeats 3104 under another label. Slot 4 has unit code 200 with a raw offset
            // of -20. Slot 5 has unit code 100 with its own unit text.
            Slot(drive.Kernel, 3, "ParamAddress").ChangeFrom(this, 3104);
            Slot(drive.Kernel, 3, "CustomizedPrmLabel").ChangeFrom(this, "Twice");
            Slot(drive.Kernel, 4, "ParamAddress").ChangeFrom(this, 9622);
            Slot(drive.Kernel, 4, "UnitCfg").ChangeFrom(this, 200);
            Slot(drive.Kernel, 4, "CustomizedPrmUint").ChangeFrom(this, "xx");
            Slot(drive.Kernel, 4, "Offset").ChangeFrom(this, -20);
            Slot(drive.Kernel, 5, "ParamAddress").ChangeFrom(this, 8502);
            Slot(drive.Kernel, 5, "UnitCfg").ChangeFrom(this, 100);
            Slot(drive.Kernel, 5, "CustomizedPrmUint").ChangeFrom(this, "yy");
            PersonalisationHMIDataManager manager = new PersonalisationHMIDataManager(drive.Kernel);

            Assert.Equal(new[] { "9001", "3104", "3204", "9622", "8502" }, manager.PersonalizedParamDico.Keys);
            Assert.Equal("", manager.PersonalizedParamDico["3104"].CustomizedPrmLabel);    // the first slot of an address wins
            ParameterPersonalizationDetails ppdIth = manager.PersonalizedParamDico["9622"];
            Assert.Equal(UnitType.Standard, ppdIth.UnitType);    // 128 + 72: past the standard units
            Assert.Equal("", ppdIth.CustomizedPrmUint);
            // The raw -20 times the offset scale of 0.1.
            Assert.Equal(-2.0, ppdIth.Offset);
            // Code 100 reads as Default, and the stored unit text "yy" is kept.
            Assert.Equal(UnitType.Default, manager.PersonalizedParamDico["8502"].UnitType);
            Assert.Equal("yy", manager.PersonalizedParamDico["8502"].CustomizedPrmUint);
        }

        [Fact]
        public void WrittenUnitCodeAndLabelGiveWayToTheParameterOwnOnes()
        {
            Drive drive = new Drive();
            PersonalisationHMIDataManager manager = drive.BuildManager();
            // HSP's unit is emptied, and DEC is validated with the label and unit it took from its
            // own parameter.
            manager.PersonalizedParamDico["3104"].CustomizedPrmUint = "";
            manager.AddToParameterTabTargetZone(drive.m_RootParameters.Find("DEC").ParamStatusPty, 3);
            manager.PersonalizedParamDico["9002"].IsValidated = true;    // label "Deceleration" and unit "s" as added
            manager.UpdatePersonalizedParameters();

            // DEC's label equals the parameter's own, so the slot's label is written empty.
            Assert.Equal("9002||s|1|1|0", SlotText(drive.Kernel, 3));
            Assert.Equal("128", Slot(drive.Kernel, 1, "UnitCfg").AsString());    // emptied unit: the standard ""
            Assert.Equal("0", Slot(drive.Kernel, 3, "UnitCfg").AsString());      // its own unit, though "s" is a standard one too
        }

        #endregion
    }
}
