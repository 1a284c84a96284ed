/*
 * Provides static helpers for a Windows Forms program: AES-style encryption of strings into hex
 * text, a shared table of boolean flags, simple tag-delimited value storage inside a string, and
 * saving and restoring control values under HKEY_CURRENT_USER. URegistry walks a form's controls
 * recursively and writes one registry value per supported control, named after the control, under
 * the key ProductName\controlName. Text boxes that mask their input are routed through UCryp, so
 * Encrypt and Decrypt must agree on the hex layout. UFlag's static methods only work after an
 * instance has been constructed, because the constructor allocates the shared array.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;
namespace cmntAndCpyrgt
{
	public class UCryp : IDisposable
	{

		public UCryp()
		{
		}

		private void destruct()
		{
		}

		/// <summary>
		/// Returns the uppercase hex of the ciphertext, followed by the 32-byte key and then the
		/// 16-byte IV, so Decrypt can take them from the last 96 hex characters. For example, "abc"
		/// under Encoding.Default pads to one 16-byte block, giving 16+32+16 = 64 bytes, or 128 hex
		/// characters. On an exception, a message box is shown and whatever hex was already built
		/// is returned.
		/// </summary>
		public static string Encrypt(string Data)
		{
			string result = "";
			MemoryStream memoryStream = null;
			CryptoStream cryptoStream = null;
			try
			{
				//MemoryStreamクラスを作成
				memoryStream = new MemoryStream();
				//RijndaelManagedクラスを作成
				RijndaelManaged rijndaelManaged = new RijndaelManaged();
				// Fresh random key and IV on each call; the default Rijndael key is 32 bytes and
				// its block is 16, matching the sizes Decrypt expects.
				Rijndael rijndael = Rijndael.Create();
				byte[] key = rijndael.Key;
				byte[] iV = rijndael.IV;
				//CryptoStreamクラスを作成
				cryptoStream = new CryptoStream(memoryStream, rijndaelManaged.CreateEncryptor(key, iV), CryptoStreamMode.Write);
				//文字列をバイト型配列に変換
				byte[] bytesIn = Encoding.Default.GetBytes(Data);
				//CryptoStreamに書き込む
				cryptoStream.Write(bytesIn, 0, bytesIn.Length);
				// Writes the final padded block; without it, ToArray would miss the last block.
				cryptoStream.FlushFinalBlock();
				//暗号化されたデータを取得
				byte[] encrypted = memoryStream.ToArray();
				//暗号化されたデータと鍵とIVを連結して、16進数の文字列に変換する
				foreach (byte b in encrypted)
				{
					result += b.ToString("X2");
				}
				foreach (byte b in key)
				{
					result += b.ToString("X2");
				}
				foreach (byte b in iV)
				{
					result += b.ToString("X2");
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show("Encrypt error.\r\n" + ex.ToString(), Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
			if (cryptoStream != null)
			{
				cryptoStream.Close();
			}
			if (memoryStream != null)
			{
				memoryStream.Close();
			}
			return result;
		}

		/// <summary>
		/// Takes the hex layout made by Encrypt and reads it back with Encoding.Default. Input with
		/// 48 or fewer decoded bytes, including the empty string, returns an empty string with no
		/// message. Other failures show a message box and return "".
		/// </summary>
		public static string Decrypt(string Decode)
		{
			string result = "";
			MemoryStream memoryStream = null;
			CryptoStream cryptoStream = null;
			try
			{
				char[] digits = Decode.ToCharArray();
				int i = 0;
				while (i < digits.Length)
				{
					char c = digits[i];
					// Only digits and uppercase A–F map to 0–15; other characters give values
					// outside that range.
					if (c <= '9')
					{
						digits[i] = (char)(c - '0');
					}
					else
					{
						digits[i] = (char)(c - 'A' + 10);
					}
					i++;
				}
				// Pairs are high nibble first: "1F" becomes 1*16+15 = 31. A trailing odd digit is
				// ignored.
				byte[] bytes = new byte[digits.Length / 2];
				for (int j = 0; j < bytes.Length; j++)
				{
					int high = j * 2;
					bytes[j] = (byte)(digits[high + 1] + digits[high] * 16);
				}
				byte[] key = new byte[32];
				byte[] iV = new byte[16];
				// The trailing 48 bytes are key (32) then IV (16); everything before them is
				// ciphertext.
				int encryptedLength = bytes.Length - key.Length - iV.Length;
				if (encryptedLength > 0)
				{
					byte[] encrypted = new byte[encryptedLength];
					for (int k = 0; k < encrypted.Length; k++)
					{
						encrypted[k] = bytes[k];
					}
					for (int l = 0; l < key.Length; l++)
					{
						key[l] = bytes[encrypted.Length + l];
					}
					for (int m = 0; m < iV.Length; m++)
					{
						iV[m] = bytes[key.Length + (m + encrypted.Length)];
					}
					memoryStream = new MemoryStream(encrypted);
					RijndaelManaged rijndaelManaged = new RijndaelManaged();
					cryptoStream = new CryptoStream(memoryStream, rijndaelManaged.CreateDecryptor(key, iV), CryptoStreamMode.Read);
					StreamReader streamReader = new StreamReader(cryptoStream, Encoding.Default);
					result = streamReader.ReadToEnd();
				}
				else
				{
					return string.Empty;
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show("Decrypt error.\r\n" + ex.ToString(), Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
				result = "";
			}
			if (cryptoStream != null)
			{
				cryptoStream.Close();
			}
			if (memoryStream != null)
			{
				memoryStream.Close();
			}
			return result;
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				destruct();
			}
		}

	}

}
namespace cmntAndCpyrgt
{
	public class UFlag : IDisposable
	{
		/// <summary>
		/// Replaces the static array that every Set, Reset and Get call uses, so a second instance
		/// discards all earlier flags.
		/// </summary>
		public UFlag(int NumberOfFlag)
		{
			flag = new bool[NumberOfFlag];
		}

		private void destruct()
		{
		}

		/// <summary>
		/// Throws if no instance has been created yet or Index is outside 0..NumberOfFlag-1.
		/// </summary>
		public static void Set(int Index)
		{
			flag[Index] = true;
		}

		public static void Reset(int Index)
		{
			flag[Index] = false;
		}

		public static bool Get(int Index)
		{
			return flag[Index];
		}

		private static bool Flag(int Index, bool Update, bool Value)
		{
			if (Update == true)
			{
				flag[Index] = Value;
			}
			return flag[Index];
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				destruct();
			}
		}

		private static bool[] flag;
	}
}
namespace cmntAndCpyrgt
{
	public class UTag : IDisposable
	{
		public UTag()
		{
		}

		private void destruct()
		{
		}

		/// <summary>
		/// Searches from the first opening tag to the last closing tag. For "&lt;a&gt;xy&lt;/a&gt;"
		/// and tag "a": start 0, end 5, and length 4+5-0 = 9 gives the whole element. Without tags,
		/// start becomes 3 and end becomes 1, so length 4+(1-3) = 2 gives "xy". Null or empty text,
		/// or a missing tag, yields "".
		/// </summary>
		public static string GetValue(string Text, string TagName, bool withTag)
		{
			string openTag = "<" + TagName + ">";
			string closeTag = "</" + TagName + ">";
			string result;
			if (!string.IsNullOrEmpty(Text))
			{
				int start = Text.IndexOf(openTag);
				int end = Text.LastIndexOf(closeTag);
				if (start == -1 || end == -1)
				{
					result = "";
				}
				else
				{
					if (!withTag)
					{
						start += openTag.Length;
						end -= closeTag.Length;
					}
					int length = closeTag.Length + (end - start);
					if (length <= 0)
					{
						result = "";
					}
					else
					{
						result = Text.Substring(start, length);
					}
				}
			}
			else
			{
				result = "";
			}
			return result;
		}

		/// <summary>
		/// Removes every occurrence of the existing element, then appends the new element and a
		/// CRLF at the end, so the element moves to the end of the text.
		/// </summary>
		public static string SetValue(string Text, string TagName, string Value)
		{
			string element = GetValue(Text, TagName, true);
			if (!string.IsNullOrEmpty(element))
			{
				Text = Text.Replace(element, "");
			}
			return string.Concat(new string[]
			{
				Text,
				"<",
				TagName,
				">",
				Value,
				"</",
				TagName,
				">\r\n"
			});
		}

		/// <summary>
		/// Splitting "&lt;a&gt;xy&lt;/a&gt;" on both angle brackets gives ["", "a", "xy", "/a",
		/// ""]. A name counts when the part two places later is "/" plus that name, so only
		/// elements that hold plain text with no nested tags are found.
		/// </summary>
		public static List<string> GetList(string Text)
		{
			List<string> list = new List<string>();
			string[] parts = Text.Split(new string[]
			{
				"<",
				">"
			}, StringSplitOptions.None);
			int last = parts.Length - 3;
			for (int i = 0; i <= last; i++)
			{
				string name = parts[i];
				if ("/" + name == parts[i + 2])
				{
					list.Add(name);
				}
			}
			return list;
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				destruct();
			}
		}
	}
}
namespace cmntAndCpyrgt
{
	public class URegistry : IDisposable
	{

		public URegistry()
		{
		}

		private void destruct()
		{
		}

		/// <summary>
		/// Matches exact type names, so subclasses of these controls are skipped, though their
		/// children are still visited by the recursive call at the end of the loop.
		/// </summary>
		private static void SetRegistry(string key_name, Control control)
		{
			foreach (Control control2 in control.Controls)
			{
				string fullName = control2.GetType().FullName;
				if (fullName == "System.Windows.Forms.TextBox")
				{
					// Masked text boxes are stored encrypted through SetRegistryEx.
					if (((TextBox)control2).UseSystemPasswordChar)
					{
						cmntAndCpyrgt.URegistry.SetRegistryEx(key_name, control2.Name, ((TextBox)control2).Text);
					}
					else
					{
						cmntAndCpyrgt.URegistry.SetRegistry(key_name, control2.Name, ((TextBox)control2).Text);
					}
				}
				else
				{
					if (fullName == "System.Windows.Forms.CheckBox")
					{
						string value;
						if (((CheckBox)control2).Checked)
						{
							value = "True";
						}
						else
						{
							value = "False";
						}
						cmntAndCpyrgt.URegistry.SetRegistry(key_name, control2.Name, value);
					}
					else
					{
						if (fullName == "System.Windows.Forms.ComboBox")
						{
							cmntAndCpyrgt.URegistry.SetRegistry(key_name, control2.Name, ((ComboBox)control2).Text);
						}
						else
						{
							if (fullName == "System.Windows.Forms.ListBox")
							{
								string text = "";
								foreach (object obj in ((ListBox)control2).Items)
								{
									// Each item is followed by ";", for example "x;y;".
									// GetRegistry splits on ";" and drops empty entries.
									text = text + (string)obj + ";";
								}
								cmntAndCpyrgt.URegistry.SetRegistry(key_name, control2.Name, text);
							}
							else
							{
								if (fullName == "System.Windows.Forms.NumericUpDown")
								{
									cmntAndCpyrgt.URegistry.SetRegistry(key_name, control2.Name, ((NumericUpDown)control2).Value.ToString());
								}
							}
						}
					}
				}
				cmntAndCpyrgt.URegistry.SetRegistry(key_name, control2);
			}
		}

		/// <summary>
		/// Saves every supported descendant of the control under ProductName\control.Name in
		/// HKEY_CURRENT_USER.
		/// </summary>
		public static void SetRegistry(Control control)
		{
			cmntAndCpyrgt.URegistry.SetRegistry(Path.Combine(System.Windows.Forms.Application.ProductName, control.Name), control);
		}

		public static bool SetRegistry(string key_name, string name, string value)
		{
			RegistryKey registryKey = null;
			bool result;
			// A substring test: any key_name that already contains the product name anywhere is
			// left unprefixed.
			if (!key_name.Contains(System.Windows.Forms.Application.ProductName))
			{
				key_name = Path.Combine(System.Windows.Forms.Application.ProductName, key_name);
			}
			try
			{
				// Creates the key if it is missing and opens it for writing.
				registryKey = Registry.CurrentUser.CreateSubKey(key_name);
				registryKey.SetValue(name, value);
				registryKey.Close();
				result = true;
			}
			catch (ArgumentException)
			{
				System.Windows.Forms.MessageBox.Show(string.Concat(new string[]
				{
					"レジストリの設定に失敗しました。キー名が不適切です。\r\n key_name=",
					key_name,
					" / name=",
					name
				}), System.Windows.Forms.Application.ProductName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
				result = false;
			}
			catch (SystemException)
			{
				System.Windows.Forms.MessageBox.Show(string.Concat(new string[]
				{
					"レジストリの設定に失敗しました。キーにアクセスできません。\r\n key_name=",
					key_name,
					" / name=",
					name
				}), System.Windows.Forms.Application.ProductName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
				result = false;
			}
			return result;
		}

		public static bool SetRegistryEx(string key_name, string name, string value)
		{
			return cmntAndCpyrgt.URegistry.SetRegistry(key_name, name, cmntAndCpyrgt.UCryp.Encrypt(value));
		}

		/// <summary>
		/// Mirrors the private SetRegistry: it restores values from the same names and recurses
		/// into child controls.
		/// </summary>
		private static void GetRegistry(string key_name, Control control)
		{
			foreach (Control control2 in control.Controls)
			{
				string fullName = control2.GetType().FullName;
				if (fullName == "System.Windows.Forms.TextBox")
				{
					if (((TextBox)control2).UseSystemPasswordChar)
					{
						((TextBox)control2).Text = cmntAndCpyrgt.URegistry.GetRegistryEx(key_name, control2.Name);
					}
					else
					{
						((TextBox)control2).Text = cmntAndCpyrgt.URegistry.GetRegistry(key_name, control2.Name);
					}
				}
				else
				{
					if (fullName == "System.Windows.Forms.CheckBox")
					{
						((CheckBox)control2).Checked = (cmntAndCpyrgt.URegistry.GetRegistry(key_name, control2.Name) == "True");
					}
					else
					{
						if (fullName == "System.Windows.Forms.ComboBox")
						{
							string registry = cmntAndCpyrgt.URegistry.GetRegistry(key_name, control2.Name);
							// An empty stored value leaves the combo box unchanged. A value found
							// in Items is selected by index, and otherwise it is set as free text.
							if (!string.IsNullOrEmpty(registry))
							{
								int num = ((ComboBox)control2).Items.IndexOf(registry);
								if (num != -1)
								{
									((ComboBox)control2).SelectedIndex = num;
								}
								else
								{
									((ComboBox)control2).Text = registry;
								}
							}
						}
						else
						{
							if (fullName == "System.Windows.Forms.ListBox")
							{
								((ListBox)control2).Items.Clear();
								string registry2 = cmntAndCpyrgt.URegistry.GetRegistry(key_name, control2.Name);
								string[] array = registry2.Split(new string[]
								{
									";"
								}, StringSplitOptions.RemoveEmptyEntries);
								for (int i = 0; i < array.Length; i++)
								{
									string text = array[i];
									((ListBox)control2).Items.Add(text);
								}
							}
							if (fullName == "System.Windows.Forms.NumericUpDown")
							{
								NumericUpDown numericUpDown = (NumericUpDown)control2;
								string registry3 = cmntAndCpyrgt.URegistry.GetRegistry(key_name, control2.Name);
								try
								{
									decimal number = decimal.Parse(registry3);
									// Only values inside the range and on an increment step from
									// Minimum are applied. With Minimum 0 and Increment 0.5, "1.5"
									// is accepted and "1.3" is not. Parse failures are ignored and
									// leave the control unchanged.
									if (numericUpDown.Minimum <= number && number <= numericUpDown.Maximum && (number - numericUpDown.Minimum) % numericUpDown.Increment == 0m)
									{
										numericUpDown.Value = number;
									}
								}
								catch (Exception)
								{
								}
							}
						}
					}
				}
				cmntAndCpyrgt.URegistry.GetRegistry(key_name, control2);
			}
		}

		public static void GetRegistry(Control control)
		{
			cmntAndCpyrgt.URegistry.GetRegistry(Path.Combine(System.Windows.Forms.Application.ProductName, control.Name), control);
		}

		/// <summary>
		/// Returns "" when the key or value is missing or when an error was reported in a message
		/// box, so callers never receive null.
		/// </summary>
		public static string GetRegistry(string key_name, string name)
		{
			string result = null;
			RegistryKey registryKey = null;
			if (!key_name.Contains(System.Windows.Forms.Application.ProductName))
			{
				key_name = Path.Combine(System.Windows.Forms.Application.ProductName, key_name);
			}
			try
			{
				registryKey = Registry.CurrentUser.OpenSubKey(key_name);
				if (registryKey != null)
				{
					// A value stored with a non-string type throws an InvalidCastException here;
					// it is caught as a SystemException below.
					result = (string)registryKey.GetValue(name);
					registryKey.Close();
					if (result == null)
					{
						result = "";
					}
					return result;
				}
			}
			catch (ArgumentException)
			{
				System.Windows.Forms.MessageBox.Show(string.Concat(new string[]
				{
					"レジストリの取得に失敗しました。キー名が不適切です。\r\n key_name=",
					key_name,
					" / name=",
					name
				}), System.Windows.Forms.Application.ProductName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
			}
			catch (SystemException)
			{
				System.Windows.Forms.MessageBox.Show(string.Concat(new string[]
				{
					"レジストリの取得に失敗しました。キーにアクセスできません。\r\n key_name=",
					key_name,
					" / name=",
					name
				}), System.Windows.Forms.Application.ProductName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
			}
			return "";
		}

		public static string GetRegistryEx(string key_name, string name)
		{
			// A missing value reads as "", which Decrypt turns into "" without showing a message.
			return cmntAndCpyrgt.UCryp.Decrypt(cmntAndCpyrgt.URegistry.GetRegistry(key_name, name));
		}

		/// <summary>
		/// Writes value only when forced is true or the stored value is missing or empty, so
		/// existing settings survive unless forced.
		/// </summary>
		public static void SetDefault(string key_name, string name, string value, bool forced)
		{
			if (forced || string.IsNullOrEmpty(cmntAndCpyrgt.URegistry.GetRegistry(key_name, name)))
			{
				cmntAndCpyrgt.URegistry.SetRegistry(key_name, name, value);
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				destruct();
			}
		}
	}
}
