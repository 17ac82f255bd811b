/*
 * Collects an error report from the user, saves it to disk or submits it as a support ticket, and
 * shows it in a WPF window. ErrorReport is the serializable record; the view model exposes its
 * fields as bindable properties that read and write that record directly. Saving and sending both
 * run the record through BinaryFormatter, so every field, including projectFile, must be
 * serializable. The view model creates a fresh ErrorReport during initialization, and the window
 * then seeds placeholder name and email text before its XAML binds.
 */
using DevExpress.Mvvm;
using DevExpress.Xpf.Core;
using Renledex.Core;
using Renledex.Utilities;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Mail;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security;
using System.Text;
using System.Windows;
using System.Windows.Input;

namespace Renledex.Interface
{
    /// <summary>
    /// Record of one report, written as a whole by BinaryFormatter when saved to a .eer file or
    /// attached to a ticket.
    /// </summary>
    [Serializable]
    public class ErrorReport
    {
        public string customerEmail;
        public string customerName;
        public string description;
        public bool emailReponseExpected;
        public string errorMessage;
        public string programName;
        public string programVersion;
        /// <summary>
        /// Typed as object, so whatever is stored here must be serializable or saving and sending
        /// the report fail.
        /// </summary>
        public object projectFile;

        /// <summary>
        /// Tests whether project survives a binary serialize and deserialize round trip. Returns
        /// false for null and for any exception, such as a type not marked serializable; the
        /// deserialized copy is discarded.
        /// </summary>
        public bool CanSave<T>(T project)
        {
            if (project == null)
                return false;

            try
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    IFormatter formatter = new BinaryFormatter();
                    formatter.Serialize(stream, project);
                    stream.Position = 0;

                    T t = (T)formatter.Deserialize(stream);
                }
            }
            catch
            {
                return false;
            }

            return true;
        }
    }

    public class ErrorReportViewModel : ViewModelBase
    {
        public ErrorReportViewModel()
        {
            InitializeCommands();
        }

        /// <summary>
        /// Reads and writes the field on Report directly, so Report must be non-null before any of
        /// these properties is used.
        /// </summary>
        public string Description
        {
            get { return Report.description; }
            set { SetProperty(ref Report.description, value, "Description"); }
        }

        public string Email
        {
            get { return Report.customerEmail; }
            set { SetProperty(ref Report.customerEmail, value, "Email"); }
        }

        public bool EmailCustomer
        {
            get { return Report.emailReponseExpected; }
            set { SetProperty(ref Report.emailReponseExpected, value, "EmailCustomer"); }
        }

        public string Message
        {
            get { return Report.errorMessage; }
            set { SetProperty(ref Report.errorMessage, value, "Message"); }
        }

        public string Name
        {
            get { return Report.customerName; }
            set { SetProperty(ref Report.customerName, value, "Name"); }
        }

        /// <summary>
        /// Assigning a new ErrorReport makes the wrapper properties read and write that record,
        /// since they hold no copies.
        /// </summary>
        public ErrorReport Report
        {
            get { return GetProperty(() => Report); }
            set { SetProperty(() => Report, value); }
        }

        public ICommand SaveReport
        {
            get { return GetProperty(() => SaveReport); }
            set { SetProperty(() => SaveReport, value); }
        }

        public ICommand TransmitReport
        {
            get { return GetProperty(() => TransmitReport); }
            set { SetProperty(() => TransmitReport, value); }
        }

        /// <summary>
        /// Joins the messages of the whole InnerException chain, one per line, but keeps only the
        /// outermost exception's stack trace. For an outer "A" wrapping "B", the message part is
        /// "A\r\nB\r\n". A null exception leaves Message unchanged.
        /// </summary>
        public void SetErrorMessage(Exception e)
        {
            if (e == null)
                return;

            string message = "";

            // Read before the loop, because the loop walks e down to null.
            string stackTrace = e.StackTrace;
            string stackTrace_message = stackTrace;

            while(e != null)
            {
                message += string.Format("{0}\r\n", e.Message);

                e = e.InnerException;
            }

            Message = string.Format("Message:\r\n{0}\r\n\r\nStack Trace:\r\n{1}", message, stackTrace_message);
        }

        /// <summary>
        /// SetDefaultValues must run first so Report exists before the setters write into it.
        /// </summary>
        protected override void OnInitializeInDesignMode()
        {
            SetDefaultValues();
            Description = LoremIpsum(40, 40, 10, 20, 1);
            Email = "JoeSchmoe@gmail.com";
            Message = LoremIpsum(100, 100, 10, 20, 2);
            Name = "Joseph B Schmoe";
            base.OnInitializeInDesignMode();
        }

        protected override void OnInitializeInRuntime()
        {
            SetDefaultValues();
            base.OnInitializeInRuntime();
        }

        /// <summary>
        /// Builds HTML-like filler text for the designer. The sentence and word counts are drawn
        /// once per call, so every sentence has the same length. With minSentences 10 and
        /// maxSentences 20, rand.Next(10) gives 0 to 9, so 11 to 20 sentences; with min and max
        /// words both 40, rand.Next(0) is 0, so always 41 words.
        /// </summary>
        private static string LoremIpsum(int minWords, int maxWords, int minSentences, int maxSentences, int numParagraphs)
        {
            var words = new[]{"lorem", "ipsum", "dolor", "sit", "amet", "consectetuer",
        "adipiscing", "elit", "sed", "diam", "nonummy", "nibh", "euismod",
        "tincidunt", "ut", "laoreet", "dolore", "magna", "aliquam", "erat"};

            var rand = new Random();
            int numSentences = rand.Next(maxSentences - minSentences)
                + minSentences + 1;
            int numWords = rand.Next(maxWords - minWords) + minWords + 1;

            var result = new StringBuilder(); 

            for (int p = 0; p < numParagraphs; p++)
            {
                result.Append("<p>");
                for (int s = 0; s < numSentences; s++)
                {
                    for (int w = 0; w < numWords; w++)
                    {
                            if (w > 0) { result.Append(" "); }
                            result.Append(words[rand.Next(words.Length)]);
                    }
                    result.Append(". ");
                }
                result.Append("</p>");
            }

            return result.ToString(); 
        }

        private void InitializeCommands()
        {
            // The transmit command is enabled only while IsValidEmail returns true; saving is
            // always enabled.
            TransmitReport = new RelayCommand(TransmitReportExecute, IsValidEmail);
            SaveReport = new RelayCommand(SaveReportExecute);
        }

        private bool IsValidEmail()
        {
            if (!EmailCustomer)
                return true;

            try
            {
                var mailAddress = new MailAddress(Email);
                return mailAddress.Address == Email;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Reads a saved .eer file back, resolving types through ProjectFileBinder. Failures are
        /// shown to the user and rethrown, and the stream is closed either way.
        /// </summary>
        private ErrorReport OpenReport(string fileName)
        {
            FileStream fs = new FileStream(fileName, FileMode.Open, System.IO.FileAccess.Read);

            new BinaryReader(fs);
            ErrorReport og = null;
            try
            {
                IFormatter formatter = new BinaryFormatter();
                formatter.Binder = new ProjectFileBinder();
                og = (ErrorReport)formatter.Deserialize(fs);
            }
            catch (Exception e)
            {
                MessageBox.Show("Failed to deserialize. Reason: " + e.Message);
                throw;
            }
            finally
            {
                fs.Close();
            }

            return og;
        }

        /// <summary>
        /// Cancelling the dialog returns silently. FileMode.Create overwrites an existing file, and
        /// any failure while writing shows a single generic message.
        /// </summary>
        private void SaveReportExecute()
        {
            try
            {
                SaveFileDialog dialog = new SaveFileDialog();
                dialog.Filter = "Renledex Error Report (.eer)|*.eer";

                if (dialog.ShowDialog() != true)
                    return;

                using (FileStream fs = new FileStream(dialog.FileName, FileMode.Create))
                {
                    IFormatter formatter = new BinaryFormatter();

                    formatter.Serialize(fs, Report);
                }

                MessageBox.Show("File saved.");
            }
            catch
            {
                MessageBox.Show("Failed to save report. Please contact techsupport@company.example for assistance.");
            }
        }

        private void SetDefaultValues()
        {
            // Creates the record before the Description setter runs, because that setter writes
            // into Report.
            Report = new ErrorReport();
            Description = "Enter descrption of the problem";
        }

        /// <summary>
        /// Serializes the report, uploads it as an attachment, then creates a ticket whose comment
        /// refers to the upload by its token, so the upload must come first. Any failure shows a
        /// message asking the user to save and send the file by hand.
        /// </summary>
        private void TransmitReportExecute()
        {

            // Sets the allowed TLS versions for the whole process before any HTTPS call is made.
            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls11 | System.Net.SecurityProtocolType.Tls12 | System.Net.SecurityProtocolType.Tls;
            try
            {
                var api = new ZendeskApi_v2.ZendeskApi("YOUR_ZENDESK_SUBDOMAIN", "YOUR_ZENDESK_USER", "", "YOUR_ZENDESK_API_TOKEN");
                // The subject is the short date, program name, program version and sender name
                // joined by underscores and ending in "_report". When no reply is wanted,
                // "unknown" replaces the name. It also serves as the attachment's file name.
                string subject = string.Format("{0}_{1}_{2}_{3}_report", DateTime.Now.ToShortDateString(), Report.programName, Report.programVersion, EmailCustomer ? Name : "unknown");
                string fileName = subject + ".eer";

                using (var ms = new System.IO.MemoryStream())
                {
                    IFormatter formatter = new BinaryFormatter();
                    formatter.Serialize(ms, Report);

                    ZendeskApi_v2.Models.Shared.Upload upResult = api.Attachments.UploadAttachment(new ZendeskApi_v2.Models.Shared.ZenFile
                    {
                        ContentType = "Serialized Data",
                        FileName = fileName,
                        FileData = ms.GetBuffer()
                    });

                    ms.Position = 0;

                    var assembly = System.Reflection.Assembly.GetExecutingAssembly();

                    ZendeskApi_v2.Models.Tickets.Ticket ticket = new ZendeskApi_v2.Models.Tickets.Ticket
                    {
                        Requester = new ZendeskApi_v2.Models.Tickets.Requester
                        {
                            Email = EmailCustomer ? Email : "unknown@who.com",
                            Name = EmailCustomer ? Name : "unknown"
                        },

                        Subject = subject,
                        Priority = "normal",

                        Comment = new ZendeskApi_v2.Models.Tickets.Comment
                        {
                            Body = Description,
                            Public = true,
                            Uploads = new List<string>() { upResult.Token }
                        },
                    };

                    api.Tickets.CreateTicket(ticket);
                }

                MessageBox.Show("Report submitted");
            }
            catch (Exception e)
            {
                MessageBox.Show("Failed to send report. Please save report to disk and email manualy to techsupport@company.example");
            }
        }
    }

    public partial class winErrorReport : Window
    {
        /// <summary>
        /// Writes the record's fields directly, bypassing change notification, but before
        /// InitializeComponent, so the bindings pick up this placeholder text when they first read
        /// the values.
        /// </summary>
        public winErrorReport()
        {
            ViewModel = new ErrorReportViewModel();
            ViewModel.Report.customerEmail = "email address";
            ViewModel.Report.customerName = "customer name";
            InitializeComponent();
        }

        /// <summary>
        /// Registered so XAML bindings can reach the view model through the window.
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register("ViewModel", typeof(ErrorReportViewModel), typeof(winErrorReport), new PropertyMetadata(null));
        public ErrorReportViewModel ViewModel
        {
            get { return (ErrorReportViewModel)GetValue(ViewModelProperty); }
            set { SetValue(ViewModelProperty, value); }
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
