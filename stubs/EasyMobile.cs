// Stand-in for Easy Mobile (EasyMobile): the device's native alerts and sharing.
// An alert is printed (title, message, numbered buttons) and stays open as NativeUI.AlertPopup.Current until the host
// answers it with AlertPopup.Answer(button), which fires OnComplete with that index; while one is open, another alert
// is refused (null), as on a device. Screenshots are blank: CaptureScreenshot gives a blank texture of the screen's
// size and SaveScreenshot writes a blank PNG under the save folder. Sharing only prints what would be shared.
using System;
using System.IO;
using System.IO.Compression;
using UnityEngine;

namespace EasyMobile
{
	public static class NativeUI
	{
		public class AlertPopup
		{
			public static AlertPopup Current { get; internal set; }

			string[] buttons;

			public event Action<int> OnComplete;

			internal static AlertPopup Show(string title, string message, params string[] buttons)
			{
				if (Current != null)
				{
					Debug.Log("[alert] another alert is open: not shown: " + title);
					return null;
				}
				string choices = "";
				for (int i = 0; i < buttons.Length; i++) choices += " [" + i + ": " + buttons[i] + "]";
				Debug.Log("[alert] " + title + ": " + message + choices);
				Current = new AlertPopup { buttons = buttons };
				return Current;
			}

			// The user presses a button of the open alert.
			public static bool Answer(int button)
			{
				AlertPopup popup = Current;
				if (popup == null || button < 0 || button >= popup.buttons.Length) return false;
				Current = null;
				Debug.Log("[alert] answered " + button + ": " + popup.buttons[button]);
				popup.OnComplete?.Invoke(button);
				return true;
			}
		}

		public static AlertPopup Alert(string title, string message) { return AlertPopup.Show(title, message, "OK"); }

		public static AlertPopup ShowTwoButtonAlert(string title, string message, string button1, string button2)
		{
			return AlertPopup.Show(title, message, button1, button2);
		}
	}

	public static class Sharing
	{
		public static Texture2D CaptureScreenshot()
		{
			Debug.Log("[share] screenshot captured (blank, " + Screen.width + "x" + Screen.height + ")");
			return new Texture2D(Screen.width, Screen.height);
		}

		public static string SaveScreenshot(string filename)
		{
			string path = Path.Combine(Application.persistentDataPath, filename + ".png");
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllBytes(path, BlankPng(Screen.width, Screen.height));
			Debug.Log("[share] screenshot saved (blank): " + path);
			return path;
		}

		public static void ShareScreenshot(string filename, string message, string subject = "")
		{
			Debug.Log("[share] screenshot " + filename + ".png: " + message + (subject.Length > 0 ? " (" + subject + ")" : ""));
		}

		public static void ShareTexture2D(Texture2D tt, string filename, string message, string subject = "")
		{
			Debug.Log("[share] image " + filename + ".png: " + message + (subject.Length > 0 ? " (" + subject + ")" : ""));
		}

		// A black greyscale PNG: signature, IHDR, one zlib IDAT of filter-0 rows, IEND.
		static byte[] BlankPng(int width, int height)
		{
			var pixels = new MemoryStream();
			using (var z = new ZLibStream(pixels, CompressionLevel.Fastest, true))
				z.Write(new byte[(width + 1) * height], 0, (width + 1) * height);
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			var header = new byte[13];
			WriteBigEndian(header, 0, (uint)width);
			WriteBigEndian(header, 4, (uint)height);
			header[8] = 8;
			Chunk(png, "IHDR", header);
			Chunk(png, "IDAT", pixels.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void Chunk(Stream png, string type, byte[] data)
		{
			var buffer = new byte[12 + data.Length];
			WriteBigEndian(buffer, 0, (uint)data.Length);
			for (int i = 0; i < 4; i++) buffer[4 + i] = (byte)type[i];
			Array.Copy(data, 0, buffer, 8, data.Length);
			uint crc = 0xFFFFFFFF;
			for (int i = 4; i < 8 + data.Length; i++)
			{
				crc ^= buffer[i];
				for (int bit = 0; bit < 8; bit++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
			}
			WriteBigEndian(buffer, 8 + data.Length, ~crc);
			png.Write(buffer, 0, buffer.Length);
		}

		static void WriteBigEndian(byte[] buffer, int offset, uint value)
		{
			for (int i = 0; i < 4; i++) buffer[offset + i] = (byte)(value >> (24 - 8 * i));
		}
	}
}
