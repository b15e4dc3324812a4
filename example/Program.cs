/*
 * The start: does the host's part and no more. The stand-in host (stubs/) loads the drive's model
 * data copied next to this program, registers its bricks, and the personalisation function is
 * created with the drive's device brick as its owner and run as the host runs it.
 */
using System;
using System.IO;
using ArchitectureLayer;
using DD.SysDev.Architecture;

namespace ATV32PersonalisationExample
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            DeviceBrick device = Host.Start(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DriveModel.xml"));
            new ATV32PersonalisationService.ATV32Personalisation(device).Execute();
        }
    }
}
