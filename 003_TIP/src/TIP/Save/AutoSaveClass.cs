using System;
using System.Collections.Generic;
using System.Linq;
using IfacesEnumsStructsClasses;
using Caldelin.Types;
using System.IO;
using TIP.UI;
using System.Windows.Forms;
using Caldelin;

namespace TIP.Save
{
    /// <summary>
    /// Keeps a composed document and its local attachments in one folder, either a dated autosave
    /// folder or the folder picked in Save As, and re-points matching images in the document to the
    /// copied files.
    /// </summary>
    public class AutoSaveClass
    {
        private string AutosaveTIPfilepath_;
        private string AutoSavePath_;
        // needed for saving time
        public bool HasBeenSavedAs = false;
        private Timer AutosaveTextTimer;
        private ToolStripStatusLabel StatusStripText;
        public IAttachmentsControl attachmentsControl_;
        public IHTMLDocument2 doc;
        private Compose compose;

        /// <summary>
        /// The parameterless constructor always starts a fresh dated autosave folder; InitLocals
        /// must be called before any save, since saving reads doc, compose and the status label.
        /// </summary>
        public AutoSaveClass()
        {
            AutosaveTextTimer = new Timer();
            // The timer clears the status label 3 seconds after a save message is shown.
            AutosaveTextTimer.Interval = 3000;
            AutosaveTextTimer.Tick += new EventHandler(AutosaveTextTimer_Tick);
            CreateUniqueAutoSavePath();
        }

        public AutoSaveClass(string Path, string TIPPath)
        {
            AutosaveTextTimer = new Timer();
            AutosaveTextTimer.Interval = 3000;
            AutosaveTextTimer.Tick += new EventHandler(AutosaveTextTimer_Tick);

            // An existing saved file is reused with its folder; if it is missing, a new dated
            // autosave folder is created instead and Path is ignored.
            if (File.Exists(TIPPath))
            {
                AutoSavePath_ = Path;
                AutosaveTIPfilepath_ = TIPPath;
                // Paths are built by plain concatenation below, so the folder must end with a
                // backslash.
                if (!AutoSavePath_.EndsWith("\\"))
                {
                    AutoSavePath_ += "\\";
                }
            }
            else
            {
                CreateUniqueAutoSavePath();
            }
        }

        public void InitLocals(IHTMLDocument2 doc,
            ToolStripStatusLabel StatusStripText,
            IAttachmentsControl attachControl,
            Compose compose)
        {
            this.doc = doc;
            this.StatusStripText = StatusStripText;
            attachmentsControl_ = attachControl;
            this.compose = compose;
        }

        /// <summary>
        /// Walks the element tree and sets src on any element whose id equals src.
        /// LoopChildrenChangeImgSrc sets the id to the bare file name, while AutoSave passes the
        /// full path here.
        /// </summary>
        private void setSrcOfElementWithId(IHTMLElementCollection col, string src)
        {
            IHTMLImgElement imgelem;
            foreach (IHTMLElement elem in col)
            {
                // find top most element with id first.
                if (elem.id != null && elem.id == src)
                {
                    // The cast result is used without a null check, so a non-image element with a
                    // matching id would throw.
                    imgelem = elem as IHTMLImgElement;
                    imgelem.src = src;
                    continue;
                }
                else if (elem.children != null)
                    setSrcOfElementWithId(elem.children as IHTMLElementCollection, src);
            }
        }

        /// <summary>
        /// Used for copying imgs to the local auto-save folder so they load images when they switch to local source.
        /// </summary>
        /// <param name="filePath"> the file to cpy to auto-save folder. </param>
        public string CopyToAutoSaveFolder(string filePath)
        {
            string fileName;
            string fileNameDup;
            string extension;
            string newFilePath;
            int num;

            fileName = Path.GetFileNameWithoutExtension(filePath);
            extension = Path.GetExtension(filePath);
            fileNameDup = fileName + extension;

            // Copying a file onto itself is skipped and the same path is returned; otherwise a
            // free name is found, for example a.png, then a[1].png, then a[2].png.
            if (filePath != AutoSavePath_ + fileNameDup)
            {
                num = 1;
                while ((File.Exists(AutoSavePath_ + fileNameDup)))
                {
                    fileNameDup = fileName + "[" + num + "]" + extension;
                    num++;
                }

                newFilePath = AutoSavePath_ + fileNameDup;
                File.Copy(filePath, newFilePath);
                return newFilePath;
            }
            else
                return filePath;
        }

        public void FileMenuSaveAs_Click(object sender, System.EventArgs e)
        {
            string fileNameChild;
            string previousFolder;
            string chosenPath;
            string savepath;
            bool isSavedPath = false;

            SaveFileDialog saveFileDialog1 = new SaveFileDialog();
            saveFileDialog1.Filter = "tip files (*.tip)|*.tip";
            saveFileDialog1.FilterIndex = 1;
            saveFileDialog1.InitialDirectory = Paths.InstantPubPath;
            if (saveFileDialog1.ShowDialog() == DialogResult.OK)
            {
                StatusStripText.Text = "Saving...";
                // The previous folder is remembered so it can be deleted after the contents move
                // to a newly created folder.
                previousFolder = AutoSavePath_;
                chosenPath = saveFileDialog1.FileName;

                // If the path already exists, then it has been saved before...
                // do not create a new folder for it in the 'Save As'.
                if (File.Exists(chosenPath))
                {
                    isSavedPath = true;
                    // This value is only a placeholder; each local attachment overwrites it with
                    // its own name below.
                    fileNameChild = "\\" + Path.GetFileNameWithoutExtension(chosenPath);
                    savepath = Path.GetDirectoryName(chosenPath);
                    AutoSavePath_ = savepath + "\\";
                    AutosaveTIPfilepath_ = chosenPath;
                }
                // Create a new folder if the folder doesn't exist
                else
                {
                    fileNameChild = Path.GetFileNameWithoutExtension(chosenPath);
                    savepath = Path.GetDirectoryName(chosenPath);
                    Directory.CreateDirectory(savepath + "\\" + fileNameChild);
                    AutoSavePath_ = savepath + "\\" + fileNameChild + "\\";
                    AutosaveTIPfilepath_ = AutoSavePath_ + fileNameChild + ".tip";
                }

                List<string> attachList = new List<string>();
                foreach (Attachment att in attachmentsControl_.Attachments)
                {
                    // Attachments whose path starts with "http" are not copied and are left out of
                    // the saved list.
                    if (!att.Path.StartsWith("http"))
                    {
                        fileNameChild = att.Name;
                        // A file already in place (Save As onto the open file) is not copied onto
                        // itself. Saving onto an existing file replaces the attachment of that name
                        // in its folder; a new folder's copy does not overwrite, so another file of
                        // that name there throws and ends the Save As.
                        if (Path.GetFullPath(att.Path) != Path.GetFullPath(AutoSavePath_ + fileNameChild))
                            File.Copy(att.Path, AutoSavePath_ + fileNameChild, isSavedPath);

                        if (doc.body != null)
                        {
                            foreach (IHTMLElement child in (IHTMLElementCollection)doc.body.children)
                            {
                                LoopChildrenChangeImgSrc(child, AutoSavePath_, fileNameChild);
                            }
                        }

                        att.Path = AutoSavePath_ + fileNameChild;
                        att.cloc = AutoSavePath_ + fileNameChild;
                        att.Name = fileNameChild;
                        attachList.Add(att.Path);
                    }
                }

                // We want tipFile.SaveProperites to use the AutosaveTIPfilepath_ 
                // that we just set, so we used 'true' for 'autoSave' in the arguments.
                TIPSavedFile tipFile = new TIPSavedFile(AutosaveTIPfilepath_, true);
                tipFile.SaveProperites(compose.Content, compose.Title, compose.Project.Name, attachList, compose.Server.Name, AutosaveTIPfilepath_);

                // The old folder is removed only when a new folder was created, and only when it is
                // the program's own autosave folder, not the folder of a file opened from disk. A
                // failed delete is ignored so the save still completes.
                if (!isSavedPath && Path.GetFullPath(previousFolder).StartsWith(Path.GetFullPath(Paths.AutosavePath)))
                {
                    try
                    {
                        Directory.Delete(previousFolder, true);
                    }
                    catch { }
                }


                // A final autosave writes the document again and shows the autosave status.
                AutoSave();
                OpenClass.addOpenRecent(AutosaveTIPfilepath_);
                HasBeenSavedAs = true;
                StatusStripText.Text = "";
            }
        }

        /// <summary>
        /// The IHTMLImageElement's 'name' property is null unless they copy it from the compoe window in IE of TIP.
        /// Hence, we don't check the 'src' on the elements, but rather the element names.
        /// </summary>
        public void LoopChildrenChangeImgSrc(IHTMLElement elem, string path, string fileName)
        {
            // tagName is compared in upper case, as MSHTML reports it. After the first matching
            // image is rewritten, the method returns, so that image's children are not visited.
            if (elem.tagName == "IMG")
            {
                IHTMLImgElement imgelem = elem as IHTMLImgElement;
                // A match on either name or nameProp, the file part of the current src, is enough.
                // Setting name and id afterwards keeps the image matchable after its src changes.
                if ((imgelem.name != null && imgelem.name.Contains(fileName)) || imgelem.nameProp.Contains(fileName))
                {
                    imgelem.src = "file:///" + (path + fileName).Replace("\\", "/").Replace(" ", "%20");
                    imgelem.name = fileName;
                    elem.id = fileName;
                    return;
                }
            }
            else if (elem.children != null)
            {
                foreach (IHTMLElement child in (IHTMLElementCollection)elem.children)
                {
                    LoopChildrenChangeImgSrc(child, path, fileName);
                }
            }
        }

        /// <summary>
        /// Method with the algorithm for seeing how many autosaves for that day are going on, 
        /// to create a new autosave folder within the autosave folder.
        /// </summary>
        public void CreateUniqueAutoSavePath()
        {
            // This only runs when no folder has been set. The folder name is month-day-year
            // without padding, for example 3-7-2024, and a taken name gets a suffix such as
            // 3-7-2024[1] or 3-7-2024[2].
            if (AutoSavePath_ == null || AutoSavePath_ == "")
            {
                if (!Directory.Exists(Paths.AutosavePath))
                {
                    Directory.CreateDirectory(Paths.AutosavePath);
                }

                string folderName;
                folderName = DateTime.Now.Month + "-" + DateTime.Now.Day + "-" + DateTime.Now.Year;
                AutoSavePath_ = folderName;

                int index = 1;
                if (Directory.Exists(Paths.AutosavePath + AutoSavePath_))
                {
                    while (Directory.Exists(Paths.AutosavePath + AutoSavePath_ + "[" + index + "]"))
                    {
                        index += 1;
                    }
                    AutoSavePath_ = AutoSavePath_ + "[" + index + "]";
                }

                string uniqueName = AutoSavePath_;
                // Paths.AutosavePath is joined with no separator, so it is expected to end with a
                // backslash.
                AutoSavePath_ = Paths.AutosavePath + AutoSavePath_ + "\\";
                Directory.CreateDirectory(AutoSavePath_);
                // The .tip file is named after the folder, for example
                // ...\3-7-2024[1]\3-7-2024[1].tip.
                AutosaveTIPfilepath_ = AutoSavePath_ + uniqueName + ".tip";
            }
        }

        /// <summary>
        /// Copies any local attachment not yet present in the folder, re-points matching images to
        /// it, and then writes the .tip file. Any exception only shows "Autosave failed.", and that
        /// message is cleared by the timer.
        /// </summary>
        public void AutoSave()
        {
            try
            {
                StatusStripText.Text = "Autosaving...";
                AutosaveTextTimer.Start();

                // Copying for attachments.
                List<string> attachList = new List<string>();

                foreach (Attachment att in attachmentsControl_.Attachments)
                {
                    // if not in the path, copy them into it.
                    // else just save the path anyways.
                    if (!File.Exists(AutoSavePath_ + att.Name) && !att.Path.StartsWith("http"))
                    {
                        string nameTemp;
                        string subName, subExtension;
                        int dupAddition;

                        nameTemp = att.Name;
                        // A name with no dot has an empty extension.
                        subName = Path.GetFileNameWithoutExtension(nameTemp);
                        // for duplicate attachments with the same name.
                        string tempCopy = nameTemp;
                        subExtension = Path.GetExtension(nameTemp);
                        dupAddition = 1;


                        // loop until you find a name that is untaken
                        while (File.Exists(AutoSavePath_ + tempCopy))
                        {
                            tempCopy = subName + "[" + dupAddition + "]" + subExtension;
                            dupAddition++;
                        }
                        nameTemp = tempCopy;
                        // copy to the location. folder:\\FileName[num].extension
                        File.Copy(att.Path, AutoSavePath_ + nameTemp);


                        // test manually adding the stuff now so it autosaves
                        foreach (IHTMLElement child in (IHTMLElementCollection)doc.body.children)
                        {
                            LoopChildrenChangeImgSrc(child, AutoSavePath_, nameTemp);
                        }
                        setSrcOfElementWithId((IHTMLElementCollection)doc.body.children, AutoSavePath_ + nameTemp);

                        // hold attchments
                        att.Path = AutoSavePath_ + nameTemp;
                        att.cloc = AutoSavePath_ + nameTemp;
                        att.Name = nameTemp;
                        attachList.Add(att.Path);
                    }
                    else
                    {
                        attachList.Add(att.Path);
                    }
                }

                // We want tipFile.SaveProperites to use the AutosaveTIPfilepath_ 
                // that we just set, so we used 'true' for 'autoSave' in the arguments.
                TIPSavedFile tipFile = new TIPSavedFile(AutosaveTIPfilepath_, true);
                tipFile.SaveProperites(compose.Content, compose.Title, compose.Project.Name, attachList, compose.Server.Name, AutosaveTIPfilepath_);
            }
            catch
            {
                StatusStripText.Text = "Autosave failed.";
                AutosaveTextTimer.Start();
            }
        }

        public void saveToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            // Until a Save As has succeeded, Save prompts for a location; a cancelled dialog
            // leaves HasBeenSavedAs false.
            if (!HasBeenSavedAs)
            {
                //uses the 'Save As' if the compose window is not saved yet.
                FileMenuSaveAs_Click(null, null);
            }
            else
            {
                AutoSave();
            }
        }

        public void AutosaveTextTimer_Tick(object sender, System.EventArgs e)
        {
            StatusStripText.Text = "";
            AutosaveTextTimer.Stop();
        }

        public string AutoSavePath { get { return AutoSavePath_; } }
        public string AutoSaveTIPfilePath { get { return AutosaveTIPfilepath_; } }

        // for switching between autosave and pallet, we save the doc html (after setting all paths to the autosave) for loading into the pallet doc.
        public string SaveHTMLForLoadPath { get { return AutoSavePath + "LoadHTML.html"; } }
    }
}
