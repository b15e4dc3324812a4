/*
 * Asks the user, through a modal screen, whether to personalise the device, and on confirmation
 * writes a fixed set of configuration records to it. The constructor finds the root device once,
 * and both the screen and the wait dialog use it. ExecuteFunction calls AskForPersonalisation and
 * then DownloadConfiguration, which sends its buffer through DownloadFiles.
 */
using ATV32Personalisation;
using ArchitectureLayer;
using DD.SysDev.Architecture;
using ArchitectureLayer.Architecture;
using DD.SysDev.Device;
using FunctionsManager;
using System.Windows.Forms;

namespace ATV32PersonalisationService
{
    public class ATV32Personalisation : FunctionService
    {
        /// <summary>
        /// Both ids hold the same string, so the base class gets identical model and service ids.
        /// </summary>
        public const string m_strFunctionModelId = "PersonalisationServiceId";

        public const string m_strServiceId = "PersonalisationServiceId";

        private readonly DeviceBrick m_DeviceBrick;

        public ATV32Personalisation(IArchitectureElement ServiceOwner)
            : base(m_strFunctionModelId, m_strServiceId, ServiceOwner)
        {
            // The owner and the root it resolves to must both be DeviceBrick instances, or the
            // casts throw.
            m_DeviceBrick = (DeviceBrick)GetRootDevice((DeviceBrick)ServiceOwner);
        }

        protected static IDeviceBrick GetRootDevice(DeviceBrick deviceBrick)
        {
            IDeviceBrick result;
            // The walk stops at a device with no parent or one that is its own parent.
            for (result = deviceBrick; result.ParentDevice != null && result.ParentDevice != result;
                result = result.ParentDevice) { /*PAS DAURTRE ON CHERCHE LE DRIVE CHILD LE PLUS HAUT DANS LARBRE*/}
            return result;
        }

        /* ATV32 */
        protected override bool ExecuteFunction()
        {
            if (AskForPersonalisation(ATV32PersonalisationScreen.ModalResult.mrOk))
            {
                ATV32FunctionsTools.PleaseDialogBoxManager dialogBox = new ATV32FunctionsTools.PleaseDialogBoxManager(m_DeviceBrick);
                // If the device is not synchronised, nothing is downloaded and no dialog is shown.
                if (DeviceTool.IsSynchronised(kernel))
                {
                    dialogBox.LaunchWaitDialogBox();
                    // The finally block closes the wait dialog even if the download throws.
                    try
                    {
                        DownloadConfiguration();
                    }
                    finally
                    {
                        dialogBox.CloseWaitDialogBox();
                    }
                }
            }//Personnalisation faite on regarde pas 3DUI
            // Returns true whether or not the user confirmed or the download ran.
            return true;
        }

        public void DownloadConfiguration()
        {
            int NbOfData = 4, NbOfFiles = 3, NbOfBytesPerData = 2;
            // The buffer is 4 × 3 × 2 = 24 bytes, holding six records of four bytes each.
            byte[] data = new byte[NbOfData * NbOfFiles * NbOfBytesPerData];//le nombre de messages configurables 2*
            byte[] file = new byte[NbOfFiles];
            file[0] = 18;
            file[1] = 19;
            file[2] = 23;
            int i = 0;
            // Each file number gets two records with values 0 and 1, e.g. 00 00 18 00 and then 00
            // 00 18 01.
            for (byte j = 0; j < NbOfFiles; j++)
                for (byte k = 0; k < NbOfBytesPerData; k++)
                {
                    data[i++] = 0x00;//ADRESSE 0
                    data[i++] = 0x00;//ADRESSE 1
                    data[i++] = file[j];//NUMFICHIER ET MODULE
                    data[i++] = k;//VALEUR
                }
            ATV32DriveV1DeviceServices.Download.DownloadFileService.DownloadFiles(data, kernel);
        }

        bool AskForPersonalisation(object param)
        {
            // Only mrOk from the screen counts as acceptance.
            return (ATV32PersonalisationScreen.ShowModal(m_DeviceBrick.Kernel, new object[] { param }) == ATV32PersonalisationScreen.ModalResult.mrOk);
        }
    }//ATV32Personalisation

}//ATV32PersonalisationService
