/*
 * A pop-up file browser over the local file system, starting at the drive or file-system root
 * above the app's data path. DirLoad fills the grid with an up entry, visible subfolders and
 * playable audio files, and names each button by its full path. Clicking a folder reloads the grid
 * there; clicking a file stores filePath, runs onFileSelected and closes the dialog. Closing works
 * as in the other pop-ups: the back action is popped and the object is destroyed after the reverse
 * scale tween.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIOpenFileDialog: MonoBehaviour
{
    public UIGrid ui_grid;
    public GameObject fileItem_prefab;
    public GameObject scroll_bar;

    public List<EventDelegate> onFileSelected = new List<EventDelegate>();
    public UIButton mCancel;
    public UIButton mBackgroud;
    public GameObject loadProgress_prefab;

    [HideInInspector]
    public string filePath;

    [HideInInspector]
    public UILoadingProgress progress_dialog;

    UIScrollView scrollView;
    int updateScrollView = 0;
    bool closing;

    void Start()
    {

        scrollView = ui_grid.transform.parent.GetComponent<UIScrollView>();
        scroll_bar.GetComponent<UIWidget>().depth = 10;
        mBackgroud.GetComponent<UITexture>().SetAnchor(UIRoot.list[0].transform);

        if (mCancel != null)
        {
            EventDelegate.Add(mCancel.onClick, delegate
                {
                    OnCancel();
                });
        }

        EventDelegate.Add(mBackgroud.onClick, delegate
        {
            OnCancel();
        });

        // Pushed here and popped in OnCancel, so the back button closes this dialog.
        BackButton.AddAction(delegate
        {
            OnCancel();
        });
        DirLoad(SearchRootPath());
    }

    void Update()
    {
        // Waits one extra frame after a load; by the second frame the items destroyed in
        // ClearScrollView are gone, so Reposition lays out only the new ones.
        if (updateScrollView == 1)
        {
            updateScrollView++;
        }
        else if (updateScrollView == 2)
        {
            ui_grid.Reposition();
            scrollView.ResetPosition();
            scrollView.UpdateScrollbars();
            updateScrollView = 0;
        }
    }
    public void Close()
    {
        OnCancel();
    }


    void OnCancel()
    {
        // A second close while the reverse tween plays would pop another screen's back action.
        if (closing)
            return;
        closing = true;
        TweenScale ts = this.GetComponent<TweenScale>();
        GameObject go = this.gameObject;
        EventDelegate.Add(ts.onFinished, delegate
        {
            Destroy(go);
        });
        BackButton.RemoveLastAction();
        ts.PlayReverse();
    }
        
     void DirLoad(string scr_path)
    {
        ClearScrollView();
        int i;
        string path = UpFolder(scr_path);
        // The up entry, labelled "..", is added unless the path has no parent or is the root; its
        // name holds the parent path.
        if (path != scr_path && scr_path != SearchRootPath())
        {
            Debug.Log(path);
            UIButton root_folder = NGUITools.AddChild(ui_grid.gameObject, fileItem_prefab).GetComponent<UIButton>();
            root_folder.gameObject.name = path;
            root_folder.transform.GetChild(0).GetComponent<UILabel>().text = "..";
            root_folder.transform.GetChild(1).GetComponent<UISprite>().spriteName = "icon-up";
            root_folder.GetComponent<UIDragScrollView>().scrollView = scrollView;
            EventDelegate.Add(root_folder.onClick, delegate
            {
                DirLoad(root_folder.gameObject.name);
            });
        }
        // Reading a folder the process may not open throws UnauthorizedAccessException, which is
        // caught below.
        try
        {
            string[] paths = System.IO.Directory.GetDirectories(scr_path);
            if (paths.Length > 0)
            {
                for (i = 0; i < paths.Length; i++)
                {
                    // Folders whose name starts with a dot are hidden.
                    if (!FolderName(paths[i], true).StartsWith("."))
                    {
                        UIButton folder = NGUITools.AddChild(ui_grid.gameObject, fileItem_prefab).GetComponent<UIButton>();
                        folder.gameObject.name = paths[i];
                        folder.transform.GetChild(0).GetComponent<UILabel>().text = FolderName(paths[i], true);
                        folder.GetComponent<UIDragScrollView>().scrollView = scrollView;
                        EventDelegate.Add(folder.onClick, delegate
                        {
                            DirLoad(folder.gameObject.name);
                        });
                    }
                }
            }
            string[] files = System.IO.Directory.GetFiles(scr_path);
            if (files.Length > 0)
            {
                for (i = 0; i < files.Length; i++)
                {
                    System.IO.FileInfo fi = new System.IO.FileInfo(files[i]);
                    bool FileSizeMoreThan38MB = false;
                    // Files over 38,000,000 bytes are left out.
                    if (fi.Length > 38000000)
                    {
                        FileSizeMoreThan38MB = true;
                    }
                    string ext = GetPostfixByPath(files[i]);
                    // mp3 is listed except in the macOS editor and player, and wav is listed
                    // everywhere; the test is case-sensitive, so "MP3" is skipped.
                    if (((ext == "mp3" && Application.platform != RuntimePlatform.OSXEditor && Application.platform != RuntimePlatform.OSXPlayer) || ext == "wav"))
                    {
                        if (!FileSizeMoreThan38MB)
                        {
                            UIButton file = NGUITools.AddChild(ui_grid.gameObject, fileItem_prefab).GetComponent<UIButton>();
                            file.gameObject.name = files[i];
                            file.transform.GetChild(0).GetComponent<UILabel>().text = FolderName(files[i], false);
                            file.transform.GetChild(1).GetComponent<UISprite>().spriteName = "icon-file";
                            file.GetComponent<UIDragScrollView>().scrollView = scrollView;
                            EventDelegate.Add(file.onClick, delegate
                            {
                                // The button name holds the full path, which is copied to filePath
                                // before the listeners run.
                                filePath = file.gameObject.name;
                                EventDelegate.Execute(onFileSelected);
                                OnCancel();
                            });
                        }


                    }
                }
            }
            // Starts the two-frame wait in Update before the grid is laid out.
            updateScrollView = 1;
        }
        
        catch (System.UnauthorizedAccessException e)
        {
            Debug.LogException(e);
            // When access to a folder is denied, its parent is loaded instead, and the list is
            // cleared again there; the root has no parent, so nothing more is loaded.
            if (UpFolder(scr_path) != scr_path)
                DirLoad(UpFolder(scr_path));
        }
    }
        
    /// <summary>
    /// Returns the path up to and including its last separator, ignoring a trailing one: "C:/a/b"
    /// and "C:/a/b/" both give "C:/a/", while "C:/" comes back unchanged, which marks the root.
    /// </summary>
    string UpFolder(string str_input)
    {
        string result = string.Empty;
        // Stays above zero only when no separator comes before the last character, and then the
        // input is returned as it is.
        int separatorsMissing = 1;
        string temp = string.Empty;
        for (int j = 0; j < str_input.Length - 1; j++)
        {
            temp = temp + str_input[j];
            if (str_input[j] == '/' || str_input[j] == '\\')
            {
                separatorsMissing--;
                result = result + temp;
                temp = string.Empty;
            }
        }
        if (separatorsMissing > 0)
        {
            return str_input;
        }
        else
        {
            return result;
        }
    }

     void ClearScrollView()
    {
        // Destroy is deferred to the end of the frame, so childCount stays fixed while the loop
        // runs.
        for (int j = 0; j < ui_grid.transform.childCount; j++)
        {
            Destroy(ui_grid.transform.GetChild(j).gameObject);
        }
    }

     /// <summary>
     /// Applies UpFolder until the result stops changing: a data path under "/Users/x" ends at "/".
     /// </summary>
     string SearchRootPath()
    {
        string temp = Application.dataPath;
        while (temp != UpFolder(temp))
        {
            try
            {
                temp = UpFolder(temp);
            }
            catch (System.UnauthorizedAccessException e)
            {
                Debug.LogException(e);
                break;
            }
        }
        return temp;
    }
        
     /// <summary>
     /// Returns the text after the last separator, or all of it when there is none; a trailing
     /// separator gives an empty string.
     /// </summary>
     string FolderName(string Path, bool isFolder = true)
    {
        string temp = string.Empty;
        for (int i = 0; i < Path.Length; i++)
        {
            temp = temp + Path[i];
            if (Path[i] == '/' || Path[i] == '\\')
            {
                temp = string.Empty;
            }
        }
        return temp;
    }

      /// <summary>
      /// Returns the last three characters with no dot check: "song.mp3" gives "mp3".
      /// </summary>
      string GetPostfixByPath(string path)
    {
        string result = string.Empty;
        for (int i = path.Length-3; i < path.Length; i++)
        {
            result +=path[i];
        }
        return result;
    }

}
