/*
 * Writes image bytes into a per-day folder under the system temp directory, and deletes directory
 * trees. SaveImage decodes the bytes with System.Drawing and re-encodes them in a format chosen
 * from the file name. It returns the saved path, or an empty string if any step fails, and a file
 * that already exists is reused without decoding. DeleteDir removes a folder's files and
 * subfolders recursively and returns false as soon as any step throws.
 */
using System;
using System.IO;
using System.Linq;
using Drawing = System.Drawing;

namespace HelpSystem
{
    class ImageHelper
    {
        public string HelpImageTempDir
        {
            get { return m_HelpImageTempDir; }
            set { m_HelpImageTempDir = value; }
        }

        private string m_HelpImageTempDir = Path.Combine(Path.GetTempPath(), "HelpImageTemp");


        public string SaveImage(byte[] ImageData, string imageName)
        {
            string imageUrl = "";
            MemoryStream ms = new MemoryStream(ImageData);
            try
            {
                // There is one folder per calendar day, named in yyyyMMdd form, so all saves made
                // on the same day share a folder.
                string currDir = Path.Combine(m_HelpImageTempDir, DateTime.Now.ToString("yyyyMMdd"));
                if (!Directory.Exists(currDir))
                {
                    Directory.CreateDirectory(currDir);
                }
                string imagePath = Path.Combine(currDir, imageName);
                // Paths over 260 characters are shortened by cutting characters from the start of
                // the name: a 270-character path drops 11 and ends at 259. A name shorter than the
                // cut makes Substring throw, and the catch turns that into an empty result.
                if (imagePath.Length > 260)
                {
                    int length = imagePath.Length - 260 + 1;
                    imageName = imageName.Substring(length);
                    imagePath = Path.Combine(currDir, imageName);
                }
                // An existing file with the same name is returned as it is, even if the new bytes
                // differ.
                if (!File.Exists(imagePath))
                {
                    Drawing.Image img = Drawing.Image.FromStream(ms);
                    // The format is picked by substring, checked in this order, so a name such as
                    // a.png.jpg is saved as PNG. A name matching none of these is also saved as
                    // PNG.
                    if (imageName.Contains(".png"))
                    {
                        img.Save(imagePath, Drawing.Imaging.ImageFormat.Png);
                    }
                    else if (imageName.Contains(".ico"))
                    {
                        img.Save(imagePath, Drawing.Imaging.ImageFormat.Icon);
                    }
                    else if (imageName.Contains(".gif"))
                    {
                        img.Save(imagePath, Drawing.Imaging.ImageFormat.Gif);
                    }
                    else if (imageName.Contains(".bmp"))
                    {
                        img.Save(imagePath, Drawing.Imaging.ImageFormat.Bmp);
                    }
                    else if (imageName.Contains(".jpg"))
                    {
                        img.Save(imagePath, Drawing.Imaging.ImageFormat.Jpeg);
                    }
                    else
                    {
                        img.Save(imagePath, Drawing.Imaging.ImageFormat.Png);
                    }
                    img.Dispose();
                }
                imageUrl = imagePath;
            }
            catch (Exception)
            {
                imageUrl = "";
            }
            finally
            {
                // The stream is disposed whether the save succeeded or failed.
                ms.Dispose();
            }
            return imageUrl;
        }

        public  bool DeleteDir(string dirPath)
        {
            try
            {
                //去除文件夹和子文件的只读属性
                //去除文件夹的只读属性
                DirectoryInfo dirInfo = new DirectoryInfo(dirPath);
                dirInfo.Attributes = FileAttributes.Normal & FileAttributes.Directory;

                //去除文件的只读属性
                System.IO.File.SetAttributes(dirPath, System.IO.FileAttributes.Normal);

                //判断文件夹是否还存在
                if (Directory.Exists(dirPath))
                {
                    // Files are deleted directly; any other entry is treated as a subfolder and
                    // removed by recursion before this folder itself is deleted.
                    foreach (string f in Directory.GetFileSystemEntries(dirPath))
                    {
                        if (File.Exists(f))
                        {
                            //如果有子文件删除文件
                            File.Delete(f);
                        }
                        else
                        {
                            //循环递归删除子文件夹
                            DeleteDir(f);
                        }
                    }

                    //删除空文件夹
                    Directory.Delete(dirPath);
                }
                return true;
            }
            catch (Exception) // 任何异常都捕获
            {
                // Any exception stops the deletion and returns false, and files already removed
                // before it stay removed.
                return false;
            }
        }
    }
}
