/*
 * Wraps the InstantPLUS license library. It opens the library against an XML license file beside
 * the executable, reads trial state, licensee company name, license ID, feature flags and
 * activation state, then closes it. RunDRM drives the whole sequence. The company name is read
 * first from a stored license string. If that is missing, it is fetched from a license web service
 * through WebRequestPostData, and failing that it is asked from the user; the result is written
 * back so later runs read it directly.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Collections.Generic;
using com.softwarekey.ClientLib.InstantPLUS;

namespace Renledex.Core
{
    public class SoftwareKeyDRM
    {
        private string key;                 // License Key
        /// <summary>
        /// Value OpenSoftwareKeyAPI expects CallInstantPLUSEx to return for a successful open; any
        /// other return counts as failure.
        /// </summary>
        private int returnKey;
        /// <summary>
        /// Holds a file name only; OpenSoftwareKeyAPI resolves it against the executable's
        /// directory.
        /// </summary>
        private string xmlFile;             // XML File

        public SoftwareKeyDRM(string _key, string _xmlFile, int _returnKey)
        {
            key = _key;
            xmlFile = _xmlFile;
            returnKey = _returnKey;
        }

        // Sets the active state of the license.
        public void Activate()
        {
            // Activates only when the library does not return 1 for the just-activated check.
            if (Ip2LibManaged.WR_IsJustActivated(0) != 1)
                {
                    Ip2LibManaged.WR_Activate(0, 1, 0, 0);
                }
        }

        // Deinitializes SoftwareKey API and releases all resources.
        public void CloseSoftwareKeyAPI()
        {
            Ip2LibManaged.WR_Close(0); 
        }

        // Removed activation on the License ID.
        public void Deactivate()
        {
            Ip2Lib32Managed.WR_DeactivateInstallation(0, IntPtr.Zero); 
        } 

        // Initializes SoftwareKey API
        public bool OpenSoftwareKeyAPI()
        {
            // Path to XML file
            string XmlPath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(Application.ExecutablePath), xmlFile);

            // Calls the CallInstantPLUSEx method     
            if (Ip2LibManaged.CallInstantPLUSEx(0, 0, key, XmlPath, string.Empty, string.Empty, string.Empty, 0, 0, 0) != returnKey) {
                return false;
            } else {
                return true;
            }
        }

        /// <summary>
        /// Every out value gets a default first. If opening fails, callers see companyName "not
        /// found", demoMode true, zeros, an error message and false. All other paths return true,
        /// even when the company name could not be found or stored; such problems show only in
        /// companyName or errorMessages.
        /// </summary>
        public bool RunDRM(out bool justActivated, out int licenseID, out string companyName, out bool demoMode, out int upgradeOption, out string errorMessages)
        {
            List<string> msgs;
            int features = 0, productID = 0, liceID = 0;
            string resultXml, postData, url, beg = "<Company>", end = "</Company>", currentXml, msg = "not found";
            int beginIndex, endIndex;

            companyName = msg;
            demoMode = true;
            upgradeOption = 0;
            errorMessages = "";
            justActivated = false;
            msgs = new List<string>();
            licenseID = 0;

            // Initialize SoftwareKey API
            if (!OpenSoftwareKeyAPI())
            {
                errorMessages = "Could not open DRM license.";
                return false;
            }

            // Determine if demo mode
            demoMode = (Ip2LibManaged.WR_IsTrial(0) == 1) ? true : false;

            // For demo mode, do not check license ticket
            if (demoMode)
            {
                companyName = "DEMO LICENSE, NOT FOR ACTUAL USE!";
            }
            else
            {
                currentXml = string.Empty;
                resultXml = string.Empty;

                // String slot 10 of the license file is where the company name is stored and read.
                // A read result of -1 or an empty string starts the online lookup.
                if (Ip2LibManaged.WR_LFGetString(0, 10, out currentXml) == -1 || currentXml == "")
                {
                    StringBuilder pwd = new StringBuilder();
                    Ip2LibManaged.WR_GetProductID(0, ref productID);
                    Ip2LibManaged.WR_GetPassword(pwd);
                    Ip2LibManaged.WR_GetLicenseID(ref liceID);
                    url = "https://secure.softwarekey.com/solo/webservices/XmlLicenseService.asmx/InfoCheckS";
                    // Form field xml carries the license ID, password and product ID read from the
                    // library.
                    postData = "xml=<LicenseInfoCheck xmlns=\"\"> <LicenseID>" + liceID.ToString() + "</LicenseID>  <Password>" + pwd.ToString() + "</Password>  <ProductID>" + productID.ToString() + "</ProductID>  </LicenseInfoCheck>";
                    currentXml = WebRequestPostData(url, postData);

                    // Get company name from returned string
                    beginIndex = currentXml.IndexOf(beg);
                    endIndex = currentXml.LastIndexOf(end);
                    if (beginIndex == -1)
                    {
                        resultXml = "fail";
                    }
                    if (endIndex == -1)
                    {
                        resultXml = "fail";
                    }
                    int max = beginIndex + beg.Length;
                    if (max >= endIndex)
                    {
                        resultXml = "fail";
                    }
                    if (resultXml != "fail")
                    {
                        resultXml = currentXml.Substring(max, endIndex - max);
                        companyName = resultXml;
                        // Write company name for retrieval later
                        if (Ip2LibManaged.WR_LFSetString(0, 10, resultXml.ToString()) == -1)
                        {
                            msgs.Add("Could not write company name to file.");
                            msgs.Add("");
                        }
                    }
                    else  // no company in xml so prompt user
                    {
                        // Get company name
                        string resp = Microsoft.VisualBasic.Interaction.InputBox("Please enter a company name.", "Company Name", "", 100, 100);
                        if (resp != "")
                        {
                            companyName = resp;
                            if (Ip2LibManaged.WR_LFSetString(0, 10, companyName) == -1)
                            {
                                errorMessages = "Could not write company name to license file.";
                            }
                        }
                    }
                }
                else
                {
                    companyName = currentXml;
                }
            }

            // Get license ID
            Ip2LibManaged.WR_GetLicenseID(ref licenseID);

            // Get license's features, upgrade option flag is one
            Ip2LibManaged.WR_LFGetNum(0, 22, ref features);
            if ((features & 0x00000001) == 0x00000001)
            {
                upgradeOption = 1;
            }
            else
            {
                upgradeOption = 0;
            }

            // Just Activated
            justActivated = Ip2LibManaged.WR_IsJustActivated(0) == 1;

            // Closed SoftwareKey API
            CloseSoftwareKeyAPI();

            return true;
        }

        public string WebRequestPostData(string url, string postData)
        {
            // Uses ASCII encoding, so non-ASCII characters become '?'. ContentLength must match
            // this byte count, not the string length.
            byte[] postBuffer = System.Text.Encoding.ASCII.GetBytes(postData);

            System.Net.WebRequest request = System.Net.WebRequest.Create(url);
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";
            request.ContentLength = postBuffer.Length;

            // The request stream is closed before GetResponse sends the request.
            using (Stream stream = request.GetRequestStream())
            {
                stream.Write(postBuffer, 0, postBuffer.Length);
                
            }

            string returnMessage;
            using (System.Net.WebResponse response = request.GetResponse())
            {
                if (response == null)
                {
                    returnMessage = null;
                }
                else
                {
                    using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                    {
                        // Response text is trimmed. HTTP and network errors surface as exceptions
                        // from GetResponse rather than as a null return.
                        returnMessage = reader.ReadToEnd().Trim();
                    }
                }
            }

            return returnMessage;
        }

    }
}
