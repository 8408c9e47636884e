/*
 * Packs one control file from a folder into a password-protected zip and then wraps that zip in
 * 256 bytes of head padding and 256 bytes of tail padding. The padding is cut from the zip itself
 * or, for tiny sources, from the source bytes. Encrypt drives the flow: it calls MakeZipFile to
 * write the archive and GetFileData to read both the source and the finished archive back, then
 * overwrites the archive with head, archive and tail. MakeZipFile and CreateZipFile both stream
 * files into SharpZipLib entries through a fixed buffer, and CreateZipFile zips a whole folder one
 * level deep, reporting errors to the console instead of throwing. The class holds no state, and
 * each method works only on its arguments and the files they name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Text;
using System.Text.RegularExpressions;
using ICSharpCode.SharpZipLib.Zip;

namespace ObraVan
{
    public class qdEncrypt
    {
        [DllImport("kernel32.dll", EntryPoint = "CopyMemory")]
        public static extern void CopyMemory(byte[] Destination, byte[] Source, int Length);

        /// <summary>
        /// fromTB picks which of two control files in routePath is zipped. Zipedfiledname must be
        /// an absolute path, since MakeZipFile rejects others, and it is written twice: first with
        /// the zip and then with the padded result.
        /// </summary>
        public static void Encrypt(string routePath, string Zipedfiledname, string password, bool fromTB)
        {
            byte[] Head = new byte[256];
            byte[] Tail = new byte[256];
            byte[] BYTE64 = new byte[64];
            long Len = 0;
            byte[] fileData;
           
            if(fromTB)
            {
                ArrayList ZIPFILES_LIST = new ArrayList();
                ZIPFILES_LIST.Add(routePath + "\\EflexLabelBar.ocx");
                // The entry is named with routePath cut off, so it is stored as
                // "\EflexLabelBar.ocx". The archive comment is the current time as text, and
                // compression level 6 is used.
                MakeZipFile(routePath, ZIPFILES_LIST.ToArray(typeof(string)) as string[], Zipedfiledname, 6, password, DateTime.Now.ToString());
                // Len and fileData come from the uncompressed source, and only the Len < 64 branch
                // below uses fileData.
                Len = new FileInfo(routePath + "\\EflexLabelBar.ocx").Length;
                fileData = GetFileData(routePath + "\\EflexLabelBar.ocx");
            }
            else
            {
                ArrayList ZIPFILES_LIST = new ArrayList();
                ZIPFILES_LIST.Add(routePath + "\\EflexsLabelBar.ocx");
                MakeZipFile(routePath, ZIPFILES_LIST.ToArray(typeof(string)) as string[], Zipedfiledname, 6, password, DateTime.Now.ToString());
                Len = new FileInfo(routePath + "\\EflexsLabelBar.ocx").Length;
                fileData = GetFileData(routePath + "\\EflexsLabelBar.ocx");
            }

            // This reads back the finished zip, not the source file. Len from the source file
            // chooses how the padding is built; a zip too short for 257 bytes takes the 64 byte one.
            byte[] t_file = GetFileData(Zipedfiledname);

            // Example: a 1000-byte zip from a 5000-byte source gives Head = bytes 0..255 and Tail
            // = bytes 743..998, because the tail starts 257 bytes from the end and so leaves out
            // the final byte.
            if (Len > 256 && t_file.Length > 256)
            {
                Buffer.BlockCopy(t_file, 0, Head, 0, 256);
                Buffer.BlockCopy(t_file, t_file.Length - 257, Tail, 0, 256);
            }
            else if (Len < 64)
            {
                // For small sources, the head is the source's bytes padded with zeros to 64 bytes
                // and then repeated four times. The tail is a copy of the head.
                Buffer.BlockCopy(fileData, 0, Head, 0, fileData.Length);
                // With a 10-byte source, 54 zero bytes follow it. The count stays positive because
                // Len < 64 holds in this branch.
                Buffer.BlockCopy(BYTE64, 0, Head, fileData.Length, 64 - fileData.Length);
                // Each copy duplicates the first 64 bytes into the next quarter of Head, and the
                // source range 0..63 never overlaps the target.
                Buffer.BlockCopy(Head, 0, Head, 64, 64);
                Buffer.BlockCopy(Head, 0, Head, 128, 64);
                Buffer.BlockCopy(Head, 0, Head, 192, 64);
                Buffer.BlockCopy(Head, 0, Tail, 0, 256);
            }
            else
            {
                // This branch is reached when the source is 64 bytes or more but either the source
                // or the zip is 256 bytes or fewer. The zip's first 64 bytes then fill Head four
                // times.
                Buffer.BlockCopy(t_file, 0, Head, 0, 64);
                Buffer.BlockCopy(t_file, 0, Head, 64, 64);
                Buffer.BlockCopy(t_file, 0, Head, 128, 64);
                Buffer.BlockCopy(t_file, 0, Head, 192, 64);
                // The tail block starts 65 bytes from the end and so leaves out the last byte,
                // which needs a zip of at least 65 bytes for the offset to be valid.
                Buffer.BlockCopy(t_file, t_file.Length - 65, Tail, 0, 64);
                Buffer.BlockCopy(t_file, t_file.Length - 65, Tail, 64, 64);
                Buffer.BlockCopy(t_file, t_file.Length - 65, Tail, 128, 64);
                Buffer.BlockCopy(t_file, t_file.Length - 65, Tail, 192, 64);
            }

            // The layout is Head, zip, Tail, always 512 bytes longer than the zip: a 1000-byte zip
            // becomes 1512 bytes, with the zip starting at offset 256.
            byte[] DATA = new byte[Head.Length + Tail.Length + t_file.Length];
            Buffer.BlockCopy(Head, 0, DATA, 0, Head.Length);
            Buffer.BlockCopy(t_file, 0, DATA, Head.Length, t_file.Length);
            Buffer.BlockCopy(Tail, 0, DATA, Head.Length + t_file.Length, Tail.Length);

            // WriteAllBytes replaces the archive in place with the padded layout.
            File.WriteAllBytes(Zipedfiledname, DATA);
        }
        /// <summary>
        /// Reads a whole file into one array with a single Read call. A missing file throws from
        /// the FileStream constructor, which sits outside the try, while an error during the read
        /// returns null.
        /// </summary>
        protected static byte[] GetFileData(string fileUrl) 
        {
            FileStream fs = new FileStream(fileUrl, FileMode.Open, FileAccess.Read);
            try
            {
                byte[] buffur = new byte[fs.Length];
                fs.Read(buffur, 0, (int)fs.Length);
                return buffur;
            }
            catch (Exception) 
            {
                return null;
            }
            finally
            {
                if (fs != null)
                {

                    //关闭资源

                    fs.Close();
                }
            }
        }
        /// <summary>
        /// Unlike GetFileData, this is an instance method that opens with OpenOrCreate and write
        /// access, so a missing path is created as an empty file and an empty array is returned.
        /// Read errors propagate to the caller.
        /// </summary>
        protected byte[] AuthGetFileData(string fileUrl)
        {
            using (FileStream fs = new FileStream(fileUrl, FileMode.OpenOrCreate, FileAccess.ReadWrite))
            {
                byte[] buffur = new byte[fs.Length];
                using (BinaryReader br = new BinaryReader(fs))
                {
                    br.Read(buffur, 0, buffur.Length);
                    br.Close();
                }
                return buffur;
            }
        }
        /// <summary>
        /// Returns an empty string on success, or a message when Zipedfiledname fails the path
        /// pattern; I/O errors delete the target and are rethrown. Each path in filenameToZip must
        /// begin with routePath, because the entry name is what is left after cutting routePath's
        /// length off the front.
        /// </summary>
        public static string MakeZipFile(string routePath, string[] filenameToZip, string Zipedfiledname, int CompressionLevel, string password, string comment)
        {
           
            try
            {
                // The pattern needs a drive letter such as C: or a \\server-style start, then a
                // backslash and a word character. So C:\out\a.zip passes, while the relative path
                // out\a.zip does not.
                string pattern = @"^(([a-zA-Z]:)|(\\{2}\w+)\$?)(\\(\w[\w   ]*.*))";//文件路径正则表达式  
                Regex r = new Regex(pattern);
                if (!r.Match(Zipedfiledname).Success)
                {
                    // Deleting a rejected name removes any file already at that path before the
                    // message is returned.
                    File.Delete(Zipedfiledname);
                    return "压缩文件的路径有误!";
                }
                // Create truncates, so an existing file is replaced.
                ZipOutputStream zipOutputStream = new ZipOutputStream(System.IO.File.Open(Zipedfiledname, FileMode.Create));         
                // A null or empty password leaves the entries unencrypted.
                if ((password != null) && (password.Length > 0))
                {
                    zipOutputStream.Password = password;
                }

                if ((comment != null) && (comment.Length > 0))
                {
                    zipOutputStream.SetComment(comment);
                }
                /* 此属性用来设置输出流中的压缩均衡性：“0“代表了最不均衡的压缩性，“9”共有10个压缩均衡级次*/
                zipOutputStream.SetLevel(CompressionLevel);

                // Each file is opened, given an entry stamped with the current time and its
                // uncompressed size, and copied through a 2048-byte buffer. Application.DoEvents
                // runs pending window messages before each file.
                foreach (string fileToZip in filenameToZip)
                {
                    //初始化一个 FileStream，以便打开要压缩的文件  
                    Application.DoEvents();
                    FileStream fs = File.OpenRead(fileToZip);

                    //有关创建和添加ZipEntry，参考MSDN  
                    ZipEntry zipEntry = new ZipEntry(fileToZip.Substring(routePath.Length));
                    zipEntry.DateTime = DateTime.Now;
                    zipEntry.Size = fs.Length;
                    zipOutputStream.PutNextEntry(zipEntry);
                    
                    if (!r.Match(Zipedfiledname).Success)
                    {
                        File.Delete(Zipedfiledname);
                        return "压缩文件目标路径不存在!";
                    }

                    //从zip节点开始创建byte数组用于内存物理接口存储   
                    byte[] buffer = new byte[2048];
                    int sizeRead = 0;
                    try
                    {
                        do
                        {
                            // The loop ends after a Read returns 0, and that final zero-length
                            // Write adds nothing.
                            sizeRead = fs.Read(buffer, 0, buffer.Length);
                            zipOutputStream.Write(buffer, 0, sizeRead);
                        }
                        while (sizeRead > 0);
                    }
                    catch(Exception ex)
                    {
                        throw ex;
                    }

                fs.Close();
                }
                // Finish writes the archive's central directory, and Close then closes the
                // underlying file stream.
                zipOutputStream.Finish();
                zipOutputStream.Close();
            }
            catch (Exception ex)
            {
                // Any failure while writing removes the partial archive before the exception goes
                // to the caller.
                File.Delete(Zipedfiledname);
                throw ex;
            }
            return "";
        }

        /// <summary>  
        /// 把文件流闭成一个zip包文件  
        /// </summary>  
        /// <param name="filesPath">待压缩的文件或者文件夹路径（绝对路径）</param>  
        /// <param name="zipFilePath">生成压缩文件的名称和路径（绝对路径）</param>  
        private static void CreateZipFile(string filesPath, string zipFilePath)
        {
            // A missing folder is reported on the console and no archive is made. Nothing is
            // thrown here or below, since the catch prints any exception.
            if (!Directory.Exists(filesPath))
            {
                Console.WriteLine("Cannot find directory '{0}'", filesPath);
                return;
            }
            try
            {
                // Only files directly in filesPath and in its immediate subfolders are gathered,
                // so files two or more levels down are left out.
                List<string> filesList = new List<string>();
                //没有文件夹只有文件时  
                string[] filesOne = Directory.GetFiles(filesPath);
                foreach (string fileOne in filesOne)
                {
                    filesList.Add(fileOne);
                }
                //包含文件夹一层嵌套文件夹 
                string[] directs = Directory.GetDirectories(filesPath);
                foreach (string direct in directs)
                {
                    string[] filesTwo = Directory.GetFiles(direct);
                    foreach (string fileTwo in filesTwo)
                    {
                        filesList.Add(fileTwo);
                    }
                }
                //压缩   
                string reDirectory = filesPath + @"\";
                // Entry names drop the folder prefix: with filesPath C:\src, the file
                // C:\src\sub\b.txt is stored as sub\b.txt. File.Create replaces any existing
                // archive, and no password is set.
                using (ZipOutputStream zipOutStream = new ZipOutputStream(File.Create(zipFilePath)))
                {
                    zipOutStream.SetLevel(9);   // 压缩质量和压缩速度的平衡点  
                    byte[] buffer = new byte[4096];
                    foreach (string file in filesList)
                    {
                        ZipEntry entry = new ZipEntry(file.Replace(reDirectory, string.Empty));
                        entry.DateTime = DateTime.Now;
                        zipOutStream.PutNextEntry(entry);

                        using (FileStream fs = File.OpenRead(file))
                        {
                            int sourceBytes;
                            do
                            {
                                sourceBytes = fs.Read(buffer, 0, buffer.Length);
                                zipOutStream.Write(buffer, 0, sourceBytes);
                            } while (sourceBytes > 0);
                        }
                    }
                    // Each first-level subfolder also gets an entry ending in "/", which marks it
                    // as a folder so that empty ones still appear in the archive.
                    foreach (string direct in directs)
                    {
                        ZipEntry zipDirect = new ZipEntry(direct.Replace(reDirectory, string.Empty) + "/");//创建空文件夹
                        zipOutStream.PutNextEntry(zipDirect);
                    }
                    zipOutStream.Finish();
                    zipOutStream.Close();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Exception during processing {0}", ex);
            }
        }
    }
}
