/*
 * Checks how ImageHelper writes image bytes under a per-day folder of its temp directory and how
 * DeleteDir clears that directory. The constructor points the helper at a fresh temp root, and
 * Dispose removes whatever the test left there. Saved files are checked by path, by length and by
 * their leading format bytes.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Xunit;

namespace HelpSystem.Tests
{
	/// <summary>
	/// Pictures read from the database are saved for display and removed on close.
	/// </summary>
	public class ImageHelperTests : IDisposable
	{
		/// <summary>
		/// The GUID makes each instance's root unique; xUnit creates one instance per test, so
		/// tests never share files.
		/// </summary>
		private readonly string m_Root = Path.Combine(Path.GetTempPath(), "HelpImageTests" + Guid.NewGuid().ToString("N"));
		private readonly ImageHelper m_Helper = new ImageHelper();

		public ImageHelperTests()
		{
			m_Helper.HelpImageTempDir = m_Root;
		}

		public void Dispose()
		{
			// The guard is needed because one test already deletes the root through DeleteDir, and
			// Directory.Delete throws on a missing folder.
			if (Directory.Exists(m_Root))
				Directory.Delete(m_Root, true);
		}

		/// <summary>
		/// Produces a small valid PNG that SaveImage can decode.
		/// </summary>
		private static byte[] PngBytes()
		{
			using (var bitmap = new Bitmap(4, 4))
			using (var stream = new MemoryStream())
			{
				bitmap.Save(stream, ImageFormat.Png);
				return stream.ToArray();
			}
		}

		private static string Header(string path, int count)
		{
			byte[] bytes = File.ReadAllBytes(path);
			// Reads the first count bytes as ASCII so a format signature can be compared as text.
			return System.Text.Encoding.ASCII.GetString(bytes, 0, count);
		}

		[Fact]
		public void SaveThenDeleteDirRemovesTheSavedPictures()
		{
			string saved = m_Helper.SaveImage(PngBytes(), "images_a.png");
			// A nested folder holding a file shows that DeleteDir removes contents recursively.
			Directory.CreateDirectory(Path.Combine(m_Root, "nested"));
			File.WriteAllText(Path.Combine(m_Root, "nested", "b.txt"), "x");

			Assert.Equal(Path.Combine(m_Root, DateTime.Now.ToString("yyyyMMdd"), "images_a.png"), saved);
			Assert.True(File.Exists(saved));
			Assert.True(m_Helper.DeleteDir(m_Helper.HelpImageTempDir));
			Assert.False(Directory.Exists(m_Root));
		}

		[Fact]
		public void SaveImageChoosesTheFormatByTheName()
		{
			Assert.Equal("GIF8", Header(m_Helper.SaveImage(PngBytes(), "a.gif"), 4));
			Assert.Equal("BM", Header(m_Helper.SaveImage(PngBytes(), "a.bmp"), 2));
			// Substring(1) skips the PNG signature's first byte, which is not a letter.
			Assert.Equal("PNG", Header(m_Helper.SaveImage(PngBytes(), "a.unknown"), 4).Substring(1));
		}

		[Fact]
		public void SaveImageReturnsAnExistingFileWithoutDecoding()
		{
			string first = m_Helper.SaveImage(PngBytes(), "same.png");

			// These bytes cannot be decoded, so getting the same path back shows the existing file
			// is returned first.
			Assert.Equal(first, m_Helper.SaveImage(new byte[] { 1, 2, 3 }, "same.png"));
		}

		[Fact]
		public void SaveImageGivesEmptyForBytesThatAreNoImage()
		{
			Assert.Equal("", m_Helper.SaveImage(new byte[] { 1, 2, 3 }, "broken.png"));
		}

		[Fact]
		public void SaveImageShortensALongPathAtTheFront()
		{
			// Adding the root and date folder pushes the path over 259 characters; trimming the
			// front keeps the tail.
			string name = new string('x', 240) + "_tail.png";

			string saved = m_Helper.SaveImage(PngBytes(), name);

			Assert.Equal(259, saved.Length);
			Assert.EndsWith("x_tail.png", saved);
			Assert.True(File.Exists(saved));
		}

		[Fact]
		public void DeleteDirFailsForAMissingFolder()
		{
			Assert.False(m_Helper.DeleteDir(Path.Combine(m_Root, "missing")));
		}
	}
}
