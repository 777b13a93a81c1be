/*
 * Handles the actions of a dialog panel about help documents: picking a help file, opening a
 * manual web page for a device or fieldbus reference, and copying a chosen PDF to a destination
 * path. TreatCurrentExternalRequest passes each PerformActionRqst to PerformAction, which switches
 * on the action id. InitializePresenter must run before any request, because it fetches the
 * functions manager brick used by the file dialog and fills the reference-to-document table used
 * to build URLs. ReleasePresenter drops both, so a later InitializePresenter builds the table
 * again.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using DD.FM.Architecture;
using GUILibraryInterfaces.DialogBox;
using GUILibraryInterfaces.UIPresenter;
using KernelInterfaces.Techno;
using OpalDtmKernelPresenters.Properties;
using UIMessagesLibrary.UISpecificMessages;

namespace OpalDtmKernelPresenters.InformationTopologyPanel
{
    /// <summary>
    /// Represents HelpDocumentBusinessPresenter
    /// </summary>
    public class HelpDocumentBusinessPresenter : PSDialogBoxGenericPresenter
    {
        #region Constants

        /// <summary>
        /// Action ids matched in PerformAction's switch; any other id gets a response that keeps
        /// its ActionId but has no Result set.
        /// </summary>
        private const string LOCATE_HELP_DOCUMENT = "LOCATE_HELP_DOCUMENT";
        private const string LOCATE_HELP_IN_SE_WEBSITE = "LOCATE_HELP_IN_SE_WEBSITE";
        private const string COPY_TO_DTM_HELP_LOCATION = "COPY_TO_DTM_HELP_LOCATION";
        private const string FUNCTION_BRICK_PATH = "OPAL#FunctionModule#FunctionModule.DD.UserFunctions";
        private const string DTM_HELP_RELATIVE_PATH = @"Help\Dtm\1033";
        /// <summary>
        /// Identifier passed as the first argument of the FileDialogSettings built in
        /// ShowOpenFileDialog.
        /// </summary>
        private const string OPENFILE_DAILOG = "OpenFileDialog";
        #endregion


        #region Private Members

        /// <summary>
        /// Fetched again on every InitializePresenter call and set to null on release; while it is
        /// null, ShowOpenFileDialog returns null without showing a dialog.
        /// </summary>
        private DD.FM.Architecture.FunctionsManagerBrick functionManager;
        /// <summary>
        /// Maps a device or fieldbus reference to the suffix appended to the manual URL base; it is
        /// null before Initialize and after ReleasePresenter.
        /// </summary>
        private Dictionary<string, string> fieldbusReferenceAndHelpFileReferenceDict;
        /// <summary>
        /// Guards Initialize, because Dictionary.Add throws on a duplicate key, so filling the
        /// table twice would fail.
        /// </summary>
        private bool initializedHelpReferences;
        #endregion


        #region Public & ProtectedMethods //OverRide

        /// <summary>
        /// Treats the current request.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns>
        /// returns the UiResponseMessage
        /// </returns>
        public override UiResponseMessage TreatCurrentExternalRequest(UiRequestMessage request)
        {
            // Requests of any other type get a null response.
            UiResponseMessage responseMessage = null;

            if (request is PerformActionRqst)
            {
                responseMessage = PerformAction(request as PerformActionRqst);
            }
            return responseMessage;
        }

        /// <summary>
        /// Initializes the presenter.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <returns>
        /// Returns if Initialization is success or failure
        /// </returns>
        public override bool InitializePresenter(string id)
        {
            base.panelId = id;

            functionManager = kernel.ElementsProvider.GetElement("OPAL#FunctionModule#FunctionModule.DD.UserFunctions") as FunctionsManagerBrick;

            // The table is filled only on the first initialization after construction or release.
            if (!initializedHelpReferences)
            {
                Initialize();
            }
            return base.InitializePresenter(id);
        }


        /// <summary>
        /// Releases the presenter.
        /// </summary>
        /// <returns>
        /// Returns if Release is success or failure
        /// </returns>
        public override bool ReleasePresenter()
        {
            // ReleasePresenter clears the table and resets the flag, so a later
            // InitializePresenter refills it from an empty state.
            functionManager = null;

            if (initializedHelpReferences)
            {
                fieldbusReferenceAndHelpFileReferenceDict.Clear();
                fieldbusReferenceAndHelpFileReferenceDict = null;
                initializedHelpReferences = false;
            }

            return base.ReleasePresenter();
        }


        #endregion

        #region Private Methods

        /// <summary>
        /// Performs the action.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns>
        /// returns the UiResponseMessage
        /// </returns>
        private PerformActionRspExt PerformAction(PerformActionRqst request)
        {
            PerformActionRspExt rsp = null;

            // A null request yields a null response rather than an empty one.
            if (request != null)
            {
                rsp = new PerformActionRspExt(panelId) { ActionId = request.ActionId };

                switch (request.ActionId)
                {
                    case LOCATE_HELP_DOCUMENT:
                        // A null or empty path, meaning no manager, a cancelled dialog or no file,
                        // leaves Result unset.
                        string helpDocFilePath = ShowOpenFileDialog();
                        if (!string.IsNullOrEmpty(helpDocFilePath))
                        {
                            rsp.Result = helpDocFilePath;
                            rsp.Result = new object[] { helpDocFilePath };
                        }
                        break;

                    case LOCATE_HELP_IN_SE_WEBSITE:
                        // The arguments are expected to be the help-context string; any other type
                        // becomes null, and the base document URL is used.
                        string url = GetFieldbusManualUrl(request.Arguments as string);
                        var result = false;

                        // Process.Start hands the URL to the shell. Any failure is only traced,
                        // and the response carries false instead of an exception.
                        try
                        {
                            Process.Start(url);
                            result = true;
                        }
                        catch (Exception)
                        {
                            Trace.WriteLine("Unable to launch Web browser. Please try again later");

                        }
                        rsp.Result = result;
                        break;

                    case COPY_TO_DTM_HELP_LOCATION:
                        // Expects exactly two elements: index 0 is the source file and index 1 is
                        // the destination. Any other shape leaves Result unset.
                        object[] totalHelpPaths = request.Arguments as object[];
                        if (totalHelpPaths != null && totalHelpPaths.Length == 2)
                        {
                            bool copied = CopyHelpFileToDtmLocation(totalHelpPaths[1] as string, totalHelpPaths[0] as string);
                            rsp.Result = copied;
                            break;
                        }
                        break;
                }
            }

            return rsp;
        }

        /// <summary>
        /// Shows the open file dialog.
        /// </summary>
        /// <returns> returns the file that has been selected by the user</returns>
        private string ShowOpenFileDialog()
        {
            // Starts in the user's desktop folder, filtered by Resources.FILEPATH_EXTENSION, with
            // the final false flag passed through to FileDialogSettings.
            FileDialogSettings fileDialogProperties = new FileDialogSettings(OPENFILE_DAILOG, Environment.GetFolderPath(Environment.SpecialFolder.Desktop), "", Resources.FILEPATH_EXTENSION, false);

            if (functionManager != null)
            {
                object[] resultOfDialogBox = functionManager.DisplayFileDialogBox(fileDialogProperties);

                // The manager returns an array whose element 0 is the DialogBoxResult and element
                // 1 the settings carrying the selection; only OK returns a path.
                if (resultOfDialogBox != null && ((DialogBoxResult)resultOfDialogBox[0]) == DialogBoxResult.OK)
                {
                    return ((FileDialogSettings)resultOfDialogBox[1]).SelectedFile;
                }
            }

            return null;
        }

        /// <summary>
        /// Copies the help file to the dtm device path.
        /// </summary>
        /// <param name="helpFilePathInHelpModel">The destination path of the help file.</param>
        /// <param name="helpFilePath">The path of the help file to copy.</param>
        /// <returns>
        /// returns true if it is copied else returns false
        /// </returns>
        private bool CopyHelpFileToDtmLocation(string helpFilePathInHelpModel, string helpFilePath)
        {
            bool isFileCopied = false;

            // Either path being null or empty returns false before any file system access.
            if (string.IsNullOrEmpty(helpFilePathInHelpModel) ||
                string.IsNullOrEmpty(helpFilePath))
                return isFileCopied;

            // Only files whose extension matches Resources.PDF_EXTENSTION are copied. Both sides
            // are lowercased with the invariant culture, so ".PDF" and ".pdf" compare equal.
            if (!string.IsNullOrEmpty(helpFilePath) &&
                !Path.GetExtension(helpFilePath.ToLower(CultureInfo.InvariantCulture)).
                     Equals(Resources.PDF_EXTENSTION.ToLower(CultureInfo.InvariantCulture))
                )
                return isFileCopied;

            try
            {
                FileInfo helpFileDestInfo = new FileInfo(helpFilePathInHelpModel);

                // The destination folder is not created here; if it is missing, the method returns
                // false without copying.
                if (Directory.Exists(helpFileDestInfo.DirectoryName))
                {
                    // An existing file at the destination is replaced. Errors such as a missing
                    // source or denied access fall into the catch and return false.
                    File.Copy(helpFilePath,helpFilePathInHelpModel, overwrite: true);
                    isFileCopied = true;
                }
            }
            catch (Exception)
            {                
                isFileCopied = false;
            }

            return isFileCopied;
        }

        /// <summary>
        /// Gets the fieldbus manual URL based on the device reference.
        /// </summary>
        /// <param name="helpContext">The help context.</param>
        /// <returns></returns>
        private string GetFieldbusManualUrl(string helpContext)
        {
            // Default base URL. It stays unchanged when the context is null or empty, and gets no
            // suffix when the resolved reference has no table entry.
            string fieldbusManualUrl = "https://docs.vendor.example/ww/en/download/document/";

            if (!string.IsNullOrEmpty(helpContext))
            {
                // Only the text after the first '=' is used. For example, "k=Cat::REF" splits into
                // "k" and "Cat::REF", and then on "::" into "Cat" and "REF", leaving helpContext
                // "REF".
                string[] splitHelpContext = helpContext.Split('=');
                // With no '=', the whole context is used as the lookup key. With "k=", the empty
                // second part takes the else branch and the key becomes empty.
                if (splitHelpContext.Length >= 2)
                {
                    // Only if list of data item split value contains :: 
                    if (!string.IsNullOrEmpty(splitHelpContext[1]) && splitHelpContext[1].Contains("::"))
                    {
                        string[] finalCategorySplit = splitHelpContext[1].Split(new string[] { "::" }, StringSplitOptions.None);
                        if (finalCategorySplit.Length >= 2)
                        {
                            // fieldbus category name with :: is assigned to help context                        
                            helpContext = finalCategorySplit[1];
                        }
                    }
                    else
                    {
                        // help context will be device reference in case of non fieldbus devices
                        helpContext = splitHelpContext[1];
                    }
                }

                // Add catalog url for vendor catalog items
                if (helpContext == "VW3A3422" || helpContext == "VW3A3420" || helpContext == "VW3A3424"
                    || helpContext == "VW3A3423" || helpContext == "VW3A3203" || helpContext == "VW3A3204")
                {
                    // The six catalog references map to themselves in the table, so the final URL
                    // is this catalog base followed by the reference itself.
                    fieldbusManualUrl = "https://catalog.vendor.example/en/product/";
                }
                else if (helpContext == "VW3A3530D")
                {
                    fieldbusManualUrl = "https://docs.vendor.example/ww/en/download/document/NNZ13577/";
                }
                else if (helpContext == "VW3A3807")
                {
                    fieldbusManualUrl = "https://docs.vendor.example/ww/en/download/document/";
                }

                
                // Appends the document suffix for a known reference. For example, "EMBEDDED_COMM"
                // resolves to the default base followed by its mapped document code.
                if(fieldbusReferenceAndHelpFileReferenceDict != null && fieldbusReferenceAndHelpFileReferenceDict.ContainsKey(helpContext))
                {
                    fieldbusManualUrl += fieldbusReferenceAndHelpFileReferenceDict[helpContext];
                }
            }

            return fieldbusManualUrl;
        }

        /// <summary>
        /// Builds the lookup table consumed by GetFieldbusManualUrl. Several references may share
        /// one document code, but each key is added only once.
        /// </summary>
        private void Initialize()
        {
            if (!initializedHelpReferences)
            {
                if (fieldbusReferenceAndHelpFileReferenceDict == null)
                {
                    fieldbusReferenceAndHelpFileReferenceDict = new Dictionary<string, string>();
                }
                fieldbusReferenceAndHelpFileReferenceDict.Add("EMBEDDED_COMM", "NVE61653");// General Catalog
                fieldbusReferenceAndHelpFileReferenceDict.Add("VW3A3720", "EAV64328");// HW-DataSheet
                fieldbusReferenceAndHelpFileReferenceDict.Add("VW3A3607", "NVE61656");// HW-DataSheet
                fieldbusReferenceAndHelpFileReferenceDict.Add("VW3A3609", "NVE61683");// HW-DataSheet
                fieldbusReferenceAndHelpFileReferenceDict.Add("VW3A3627", "NVE61678");// HW-DataSheet
                fieldbusReferenceAndHelpFileReferenceDict.Add("VW3A3647", "BQT46621");// HW-DataSheet
                fieldbusReferenceAndHelpFileReferenceDict.Add("VW3A3608", "NVE61655");// HW-DataSheet
                fieldbusReferenceAndHelpFileReferenceDict.Add("VW3A3618", "NVE61655");// HW-DataSheet
                fieldbusReferenceAndHelpFileReferenceDict.Add("VW3A3628", "NVE61655");// HW-DataSheet
                fieldbusReferenceAndHelpFileReferenceDict.Add("VW3A3619", "NVE61681");// HW-DataSheet
                fieldbusReferenceAndHelpFileReferenceDict.Add("VW3A3601", "NVE61686");// HW-DataSheet
                fieldbusReferenceAndHelpFileReferenceDict.Add("VW3A3422", "VW3A3422");// Catalog reference
                fieldbusReferenceAndHelpFileReferenceDict.Add("VW3A3420", "VW3A3420");// Catalog reference
                fieldbusReferenceAndHelpFileReferenceDict.Add("VW3A3424", "VW3A3424");// Catalog reference
                fieldbusReferenceAndHelpFileReferenceDict.Add("VW3A3423", "VW3A3423");// Catalog reference
                fieldbusReferenceAndHelpFileReferenceDict.Add("VW3A3203", "VW3A3203");// Catalog reference
                fieldbusReferenceAndHelpFileReferenceDict.Add("VW3A3204", "VW3A3204");// Catalog reference
                fieldbusReferenceAndHelpFileReferenceDict.Add("VW3A3807", "BRU32661"); // HW-DataSheet;

                // Set only after every Add succeeds, so a later call does not add the keys again.
                initializedHelpReferences = true;
            }
        }

        #endregion
    }

}
