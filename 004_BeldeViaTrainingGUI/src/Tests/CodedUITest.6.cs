/*
 * Sets up a per-scene output folder on disk and writes text files into it. InitCreateFolder must
 * run first: it builds the scene folder and its ScreenShots subfolder under _recordPath and stores
 * their paths in _scenePath and _screenShotPath. InitRecordScenarions then rewrites Info.txt in
 * that folder, and WriteLog appends to Log.txt there. The two async methods do their file work on
 * the UI dispatcher.
 */
using GalaSoft.MvvmLight.Ioc;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using BeldeVia.Training.GUI.Tests.Interface;
using BeldeVia.Training.UI;
using Keyboard = System.Windows.Input.Keyboard;
using System.Windows.Forms;
using System.Windows.Threading;
using GalaSoft.MvvmLight.Messaging;
using BeldeVia.UI.SuaResize;
using BeldeVia.UI;
using Key = System.Windows.Input.Key;
using BeldeVia.Training.UI.ViewModels;
using BeldeVia.UI.ViewModels;
using System.Windows.Input;
using System.Threading.Tasks;
using Application = System.Windows.Application;
using ListBox = System.Windows.Controls.ListBox;

namespace BeldeVia.Training.GUI.Tests
{
    public partial class CodedUITest : ICodedUITest
    {

        private async Task InitCreateFolder(string name)
        {
            // Task.Run moves the blocking Dispatcher.Invoke onto a pool thread, so the caller can
            // await it while the UI thread runs the folder work.
            await Task.Run(() => {
                Application.Current.Dispatcher.Invoke(() => {
                    string path = _recordPath + @"\" + name;
                    // The path fields are set before the existence check, so they are filled even
                    // when the folders already exist.
                    _scenePath = path;
                    DirectoryInfo info = new DirectoryInfo(path);
                    if (!info.Exists)
                    {
                        info.Create();
                    }

                    string screenPath = path + @"\ScreenShots";
                    _screenShotPath = screenPath;
                    info = new DirectoryInfo(screenPath);
                    if (!info.Exists)
                    {
                        info.Create();
                    }

                    return;
                });
            });
        }

        private async Task InitRecordScenarions(List<Scenario> scenes)
        {
            await Task.Run(() => {
                Application.Current.Dispatcher.Invoke(() => {
                    string infoPath = _scenePath + @"\Info.txt";
                    if (File.Exists(infoPath))
                    {
                        // Clearing the attributes lets a read-only Info.txt be deleted before it
                        // is rewritten.
                        File.SetAttributes(infoPath, FileAttributes.Normal);
                        File.Delete(infoPath);
                    }

                    using (StreamWriter sw = new StreamWriter(infoPath))
                    {
                        // Writes one line per scenario, holding its Step value, in list order; an
                        // empty list leaves an empty file.
                        scenes.ForEach(element => sw.WriteLine(element.Step.ToString()));
                    }
                    return;
                });
            });
        }

        private void WriteLog(string msg)
        {
            // Logging does nothing until InitCreateFolder has set the scene folder.
            if (string.IsNullOrEmpty(_scenePath))
                return;

            string path = _scenePath + @"\Log.txt";

            // Passing true appends, so entries pile up across calls rather than replacing the
            // file.
            using (StreamWriter sw = new StreamWriter(path, true))
            {
                sw.WriteLine(DateTime.Now.ToString("yyyy_MM_dd_hh:mm:ss") + "_[Step]_" + msg);
            }
        }
    }
}
