/*
 * Uploads the images in a chosen local folder to the current set, then keeps watching that folder
 * for new files until the user cancels. ClickGo fetches the set's stored images. HandleImages
 * compares the folder's files with them to build the finalFiles queue, starts a FileSystemWatcher
 * and starts the StartUploading coroutine. The coroutine drains the queue one file at a time. The
 * upload and replace handlers keep storedImages current, so later files compare against what was
 * uploaded. The watcher's thread hands new files to the main thread through the captured
 * SynchronizationContext. StopUploading restores the buttons and ends both the watcher and the
 * coroutine.
 */
using App.Enums;
using App.Scripts.Alert;
using App.Scripts.Base;
using App.VO;
using Crosstales.FB;
using MEC;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Security.Permissions;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using App.Services;
using App.Managers;
using System.IO;
using System.Threading;

namespace App.Scenes.Home.Images
{
    public class ScreenImages : BaseScript
    {
        public TextMeshProUGUI inputEventTitle;
        public TextMeshProUGUI inputTitle;
        public TextMeshProUGUI inputDate;
        public TextMeshProUGUI inputImageCount;
        public TextMeshProUGUI inputFolder;
        public Slider inputProgress;
        public TextMeshProUGUI inputProgressText;
        public Image inputImage;

        public Button btnBrowse;
        public Button btnGo;
        public Button btnCancel;
        public Button btnBack;
        public Button btnLogout;
        public GameObject buildIcon;

        private List<FileInfo> filesToUpload;
        /// <summary>
        /// The set's images as known on the server, compared with local files by name and size. The
        /// handlers add to it and update it during the upload.
        /// </summary>
        private List<VOImage> storedImages;
        private CoroutineHandle UploadCoroutine;
        /// <summary>
        /// Pending work, processed from the front. Entries are removed only after they are handled,
        /// so files added by the watcher join the end.
        /// </summary>
        private List<VOFile> finalFiles = new List<VOFile>();
        /// <summary>
        /// uploadCount counts queue entries handled, and totalCount is the progress maximum.
        /// Together they give "Uploaded 2 out of 6".
        /// </summary>
        private int uploadCount;
        private int totalCount;

        /// <summary>
        /// Keeps the StartUploading outer loop alive. It is true between RunFileWatcher and
        /// CloseFileWatcher.
        /// </summary>
        private bool openFileWatcher;
        private int totalImageCount;

        void Awake()
        {
            if (DataManager.appInfo.Version.CompareTo(DataManager.curVersion) > 0)
            {
                buildIcon.SetActive(true);
            }
        }

        void OnEnable()
        {
            // DataManager.curEvent and curSet must already be set when the screen is enabled.
            // ScreenSet.ShowDetail sets curSet before showing this screen.
            inputEventTitle.text = DataManager.curEvent.Title;
            inputTitle.text = DataManager.curSet.Title;
            inputDate.text = DataManager.curSet.DateObj.ToLongDateString();
            UpdateTotalImageCount(DataManager.curSet.ImageCount);
        }

        public void ClickBrowse()
        {
            string path = FileBrowser.OpenSingleFolder("Select Folder", Environment.GetFolderPath(Environment.SpecialFolder.MyPictures));
            // A cancelled dialog gives a null or empty path. In that case the earlier folder and
            // the state of Go stay as they were.
            if (string.IsNullOrEmpty(path))
            {
                return;
            }

            inputFolder.text = path;
            btnGo.interactable = true;
        }

        public void ClickGo()
        {
            btnBrowse.interactable = false;
            btnBack.interactable = false;
            btnLogout.interactable = false;
            btnGo.gameObject.SetActive(false);
            btnCancel.gameObject.SetActive(true);

            // Makes the sets screen reload its list, so image counts are fresh when the user goes
            // back.
            DataManager.dataChangedSet = true;
            Timing.RunCoroutine(ImageService.GetImages(DataManager.curEvent.Id, DataManager.curSet.Id, HandleImages));
        }

        public void ClickCancel()
        {
            Alert.ShowOKCancel("Are you sure you want to cancel uploading?", delegate (bool yes) {

                if (!yes)
                {
                    return;
                }

                StopUploading();
            });
        }

        VOFile GetFinalFile(FileInfo localFile)
        {
            foreach(VOImage storedFile in storedImages)
            {
                // Names match without regard to case, so "IMG1.JPG" and "img1.jpg" count as the
                // same image.
                if(localFile.Name.ToLower() == storedFile.Name.ToLower())
                {
                    // A file of the same name but a different size, such as a local 2000 bytes
                    // against a stored 1800, is queued as a replacement of the stored image's id.
                    if(localFile.Length != storedFile.Size)
                    {
                        return new VOFile { oldImageId = storedFile.Id, info = localFile, operation = EnumFields.REPLACE };
                    }

                    // Same name and same size means the image is already stored, so nothing is
                    // queued.
                    return null;
                }
            }

            return new VOFile { info = localFile, operation = EnumFields.UPLOAD };
        }

        void HandleImages(VOError error, VOImage[] images)
        {
            if (error != null)
            {
                BusyIndicator.Hide();
                ErrorHandler(error);
                return;
            }

            // Turned into a List so that UploadHandler and ReplaceHandler can add and swap
            // entries.
            storedImages = images.ToList();

            UpdateTotalImageCount(storedImages.Count);
            // Directory.GetFiles reads only the top level of the folder, not its subfolders.
            string[] imageFiles = Directory.GetFiles(inputFolder.text);
            filesToUpload = ImageService.GetImageFiles(imageFiles);

            // Cleared so that a second Go does not keep entries from an earlier run.
            finalFiles.Clear();
            foreach (FileInfo localFile in filesToUpload)
            {
                VOFile final = GetFinalFile(localFile);
                if(final != null)
                {
                    finalFiles.Add(final);
                }
            }

            // The watcher must start first. It sets openFileWatcher, and without it the upload
            // loop would end at once. Files created while the first batch uploads are also caught.
            RunFileWatcher();
            InitUploadProcess();
        }

        void InitUploadProcess()
        {
            UpdateUploadCount(0);

            InitProgress(finalFiles.Count);
            Timing.RunCoroutine(FadeManager.Start(inputImage));
            UploadCoroutine = Timing.RunCoroutine(StartUploading());
        }

        IEnumerator<float> StartUploading()
        {
            // Runs until CloseFileWatcher clears the flag or StopUploading kills the coroutine. An
            // empty queue is checked again every two seconds.
            while (openFileWatcher)
            {
                Debug.Log(finalFiles.Count);

                while (finalFiles.Count > 0)
                {
                    VOFile finalFile = finalFiles[0];
                    // A file deleted after it was queued is skipped, but it is still counted and
                    // removed below.
                    if (finalFile.info.Exists)
                    {
                        if(finalFile.operation == EnumFields.UPLOAD)
                        {
                            Debug.Log("UPLOAD");
                            // Each request is awaited before the next, so only one upload runs at
                            // a time.
                            yield return Timing.WaitUntilDone(ImageService.UploadPhoto(DataManager.curEvent.Id, DataManager.curSet.Id, finalFile.info, UploadHandler));
                        }
                        else
                        {
                            Debug.Log("REPLACE");
                            yield return Timing.WaitUntilDone(ImageService.ReplacePhoto(DataManager.curEvent.Id, DataManager.curSet.Id, finalFile.oldImageId, finalFile.info, ReplaceHandler));
                        }
                    }

                    // Reflects any image the handler just added. A replacement leaves the count
                    // unchanged.
                    UpdateTotalImageCount(storedImages.Count);
                    UpdateUploadCount(uploadCount + 1);
                    UpdateProgress();
                    finalFiles.RemoveAt(0);
                }

                
                // Reached only after the inner loop has drained the queue, so the progress text
                // switches to waiting.
                if(finalFiles.Count == 0)
                {
                    inputProgressText.text = "Waiting for new images...";
                }

                yield return Timing.WaitForSeconds(2f);
            }
        }

        protected override void HandleNetworkError()
        {
            // A network error ends the whole upload session and does not retry.
            StopUploading();
        }

        void UploadHandler(VOError error, VOImage image)
        {
            if (error != null)
            {
                ErrorHandler(error);
                return;
            }

            // Added so that a later file of the same name compares against this upload.
            storedImages.Add(image);
        }

        void ReplaceHandler(VOError error, VOImage image, string oldImageId)
        {
            if (error != null)
            {
                ErrorHandler(error);
                return;
            }

            // Swaps in the new image where the old id sits. If no entry has that id, the list is
            // left unchanged.
            for(int cnt = 0; cnt < storedImages.Count; cnt++)
            {
                if(storedImages[cnt].Id == oldImageId)
                {
                    storedImages[cnt] = image;
                    return;
                }
            }
        }

        void StopUploading()
        {
            btnBrowse.interactable = true;
            btnBack.interactable = true;
            btnLogout.interactable = true;
            btnCancel.gameObject.SetActive(false);
            btnGo.gameObject.SetActive(true);
            inputProgress.gameObject.SetActive(false);

            // Only a running watcher is closed, because watcher is null before the first Go and
            // after a close.
            if (watcher != null)
            {
                CloseFileWatcher();
            }

            FadeManager.Stop();
            Timing.KillCoroutines(UploadCoroutine);
        }

        [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
        void RunFileWatcher()
        {
            openFileWatcher = true;
            // Called from a main-thread callback, so this context posts work back to the main
            // thread.
            mainThread = SynchronizationContext.Current;
            watcher = new FileSystemWatcher(inputFolder.text);

            /* Watch for new file names (Created is raised for them), LastAccess and LastWrite times. */
            watcher.NotifyFilter = NotifyFilters.FileName | NotifyFilters.LastAccess | NotifyFilters.LastWrite;   
            
            watcher.Filter = "*.*";

            // Add event handlers.
            watcher.Created += new FileSystemEventHandler(OnCreated);
            

            // Begin watching.
            watcher.EnableRaisingEvents = true;
        }

        void CloseFileWatcher()
        {
            // Clearing the flag ends the upload loop at its next check.
            openFileWatcher = false;

            // Events are stopped before the handler is removed and the watcher disposed.
            watcher.EnableRaisingEvents = false;

            watcher.Created -= new FileSystemEventHandler(OnCreated);

            watcher.Dispose();
            watcher = null;
        }

        FileSystemWatcher watcher;
        SynchronizationContext mainThread;

        // Raised on the watcher's thread: the file is handed to the main thread, which owns the
        // upload list and the UI.
        private void OnCreated(object source, FileSystemEventArgs e)
        {
            mainThread.Post(delegate { OnChanged(source, e); }, null);
        }

        // Define the event handlers.
        private void OnChanged(object source, FileSystemEventArgs e)
        {
            Debug.Log(String.Format("File: {0} ====== {1}", e.FullPath, e.ChangeType));

            // A null result means the file is not taken as an image, and it is ignored.
            FileInfo localFile = ImageService.GetImageFile(e.FullPath);
            if (localFile != null)
            {
                VOFile final = GetFinalFile(localFile);
                if (final != null)
                {
                    finalFiles.Add(final);

                    // Raises the progress maximum by one. With 5 planned and 2 done, one new file
                    // shows "Uploaded 2 out of 6".
                    InitProgress(totalCount + 1);
                }
            }
        }

        void UpdateUploadCount(int value)
        {
            uploadCount = value;
        }

        void InitProgress(int value)
        {
            totalCount = value;
            // The slider's maximum tracks totalCount, and its value tracks uploadCount.
            inputProgress.maxValue = value;
            UpdateProgress();
            inputProgress.gameObject.SetActive(true);
        }

        void UpdateProgress()
        {
            inputProgress.value = uploadCount;
            inputProgressText.text = $"Uploaded {uploadCount} out of {totalCount}";
        }

        void UpdateTotalImageCount(int count)
        {
            totalImageCount = count;
            inputImageCount.text = count.ToString();
        }
    }
}
