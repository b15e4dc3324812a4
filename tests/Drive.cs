using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ArchitectureLayer;
using ArchitectureLayer.Architecture;
using ATV32Personalisation;
using DD.SysDev.Architecture;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ATV32Personalisation.Tests
{
    /// <summary>
    /// The host stand-in started as the start starts it, on a copy of the drive's model data
    /// </summary>
    public class Drive
    {
        public readonly string m_strFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
        public readonly DeviceBrick m_Device;
        public HMINode m_RootVisibility, m_RootMyMenu, m_RootParameters;

        public Drive()
        {
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DriveModel.xml"), m_strFile);
            m_Device = Host.Start(m_strFile);
        }

        public IKernel Kernel { get { return m_Device.Kernel; } }

        /// <summary>
        /// The model file as saved, reloaded by a new start
        /// </summary>
        public IKernel Reload()
        {
            return Host.Start(m_strFile).Kernel;
        }

        /// <summary>
        /// A manager with its three trees built, as the screen builds them; their roots are kept
        /// </summary>
        public PersonalisationHMIDataManager BuildManager()
        {
            PersonalisationHMIDataManager manager = new PersonalisationHMIDataManager(Kernel);
            m_RootVisibility = manager.Build();
            m_RootMyMenu = manager.BuildMyMenu();
            m_RootParameters = manager.BuildParametersTabTreeViewMenu();
            return manager;
        }

        /// <summary>
        /// Runs an action while answering the screen with OK or Cancel, and each message box it opens;
        /// answers what the action wrote to the console (the drive's and the wait dialog's reports)
        /// </summary>
        public static string AnswerScreen(bool bOk, Action action)
        {
            bool bAnswered = false;
            Timer timer = new Timer { Interval = 200 };
            timer.Tick += delegate
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (!(form is ATV32PersonalisationScreen))
                    {
                        form.Close();
                    }
                    else if (!bAnswered)
                    {
                        bAnswered = true;
                        // posted, so that the timer goes on ticking in the message boxes that the click opens
                        form.BeginInvoke(new MethodInvoker(((Button)(bOk ? form.AcceptButton : form.CancelButton)).PerformClick));
                    }
                }
            };
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            timer.Start();
            try
            {
                action();
            }
            finally
            {
                timer.Stop();
                Console.SetOut(console);
            }
            return output.ToString();
        }
    }
}
