/*
 * Checks and lists licenses held on CodeMeter dongles for one fixed firm code. Callers reach the
 * code through Dongle.Instance, which creates a DongleInternal behind the IDongle interface. The
 * public overloads cast the ProductCode enum to uint and forward to private ones. Each check opens
 * a StationShare access over local and LAN through the shared cm Api object, treats a null handle
 * as failure, and releases the handle before it returns true.
 */
using System.Collections.Generic;

#pragma warning disable 169

namespace BeldeVia {

	#region Enums

	internal interface IDongle {

		List<Dongle.ProductInfo> ListDongleProductCodes(string serialNumber);
		bool TestRalteFenProductCode(Dongle.ProductCode productCode);
		bool TestRalteFenProductCode(Dongle.ProductCode productCode, string serialNumber);
	}

	internal class Dongle {
		internal const uint RalteFenFirmCode = 6000417;

		/// <summary>
		/// Filled on the first read of Instance and reused afterwards; being internal, it can also
		/// be set directly by other code in the assembly.
		/// </summary>
		static internal IDongle dongle = null;
		static internal IDongle Instance {
			get {
				if (dongle == null) {
					dongle = new DongleInternal();
				}
				return dongle;
			}
		}

		internal enum ProductCode : int { Generic = 1000, RuntimeLibrary = 1500, TrainingLibrary = 2000, NET = 2500, Internal = 3000, Training = 3100, Runtime = 3200, 
			Base = 3500, Standard = 3510, Advanced = 3520, GPUCount = 3600, OptimizedMemory = 3610,
			RuntimeBlueLocate = 4000, RuntimeBlueRead = 4010, RuntimeRed = 4100, RuntimeGreen = 4200,
			TrainingBlueLocate = 5000, TrainingBlueRead = 5010, TrainingRed = 5100, TrainingGreen = 5200,
			RuntimeWorkspace = 6000, TrainingWorkspace = 6001, Auxiliary2 = 6002, Auxiliary3 = 6003, LegacyWorkspace = 7000, ParameterSearch = 7500, Service = 7501 };

		/// <summary>
		/// Pairs a product code with its license quantity from a box entry; both fields are private
		/// and only the constructor sets them.
		/// </summary>
		internal struct ProductInfo {
			uint ProductCode;
			uint Quantity;
			internal ProductInfo(uint code, uint quantity) {
				this.ProductCode = code;
				Quantity = quantity;
			}
		}
	}
	#endregion

	#region External Interface

	internal class DongleInternal : IDongle{


		/// <summary>
		/// Passes an empty serial, so the check does not ask for any particular box.
		/// </summary>
		public bool TestRalteFenProductCode(Dongle.ProductCode productCode){
			return TestRalteFenProductCode(productCode,"");
		}
		public bool TestRalteFenProductCode(Dongle.ProductCode productCode, string serialNumber) {
			return TestRalteFenProductCode((uint)productCode,serialNumber);
		}
		CodeMeter.Api cm = new CodeMeter.Api();

		private bool TestRalteFenProductCode(uint productCode){
			return TestRalteFenProductCode(productCode,"");
		}
		/// <summary>
		/// Succeeds when an access for this firm and product code can be opened, and releases it at
		/// once, so the check holds no license afterwards.
		/// </summary>
		private bool TestRalteFenProductCode(uint productCode, string serialNumber) {
			CodeMeter.HCMSysEntry connection = null;
			CodeMeter.CmAccess2 filter = new CodeMeter.CmAccess2();
			filter.Ctrl = CodeMeter.CmAccess.Option.StationShare;
			// The serial is read as box mask, dash, serial number, so "3-1234567" sets BoxMask 3
			// and SerialNumber 1234567.
			if (serialNumber != "") {
				var splitted = serialNumber.Split('-');
				filter.SerialNumber = uint.Parse(splitted[1]);
				filter.BoxMask = ushort.Parse(splitted[0]);
			}
			filter.FirmCode = Dongle.RalteFenFirmCode;
			filter.ProductCode = productCode;
			connection = cm.CmAccess2(CodeMeter.CmAccessOption.LocalLan, filter);
			if (connection == null)
				return false;
			cm.CmRelease(connection);
			return true;
		}

		/// <summary>
		/// Unlike the check above, this opens access on the firm code alone. It then scans every
		/// box on all ports and each entry there for the product code. It returns true on the first
		/// match and releases the handle on both exits.
		/// </summary>
		private bool TestRalteFenProductCodePresence(uint productCode) {
			CodeMeter.HCMSysEntry connection = null;
			CodeMeter.CmAccess2 filter = new CodeMeter.CmAccess2();
			filter.Ctrl = CodeMeter.CmAccess.Option.StationShare;
			filter.FirmCode = Dongle.RalteFenFirmCode;
			connection = cm.CmAccess2(CodeMeter.CmAccessOption.LocalLan, filter);
			if (connection == null)
				return false;
			var boxes = cm.CmGetBoxes(connection,	CodeMeter.CmGetBoxesOption.AllPorts);
			foreach(var box in boxes){
				var products = cm.CmGetBoxContents2(connection, CodeMeter.CmGetBoxContentsOption.AllEntries, Dongle.RalteFenFirmCode, box);
				foreach (var product in products){
					if (product.FirmCode == Dongle.RalteFenFirmCode && product.ProductCode == productCode) {
						cm.CmRelease(connection);
						return true;
					}
				}	
			}
			cm.CmRelease(connection);
			
			return false;
		}

		/// <summary>
		/// The serial number is required and parsed as in TestRalteFenProductCode; the connection
		/// filters on firm code only, with the box picked by serial.
		/// </summary>
		public List<Dongle.ProductInfo> ListDongleProductCodes(string serialNumber) {
			var result = new List<Dongle.ProductInfo>();
			CodeMeter.HCMSysEntry connection = null;
			CodeMeter.CmAccess2 filter = new CodeMeter.CmAccess2();
			filter.Ctrl = CodeMeter.CmAccess.Option.StationShare;
			filter.FirmCode = Dongle.RalteFenFirmCode;
			connection = cm.CmAccess2(CodeMeter.CmAccessOption.LocalLan, filter);
			CodeMeter.CmBoxInfo box = new CodeMeter.CmBoxInfo();
			var splitted = serialNumber.Split('-');
			box.SerialNumber = uint.Parse(splitted[1]);
			box.BoxMask = ushort.Parse(splitted[0]);
			// The Box option limits the read to the single box whose fields were set just above.
			var products = cm.CmGetBoxContents2(connection, CodeMeter.CmGetBoxContentsOption.Box, Dongle.RalteFenFirmCode, box);
			foreach (var product in products) {
				// Entries are filtered to the firm code again before they are copied as code and
				// quantity pairs.
				if (product.FirmCode == Dongle.RalteFenFirmCode) {
					result.Add(new Dongle.ProductInfo(product.ProductCode, product.LicenseQuantity));
				}
			}	
				

			cm.CmRelease(connection);
			return result;
		}
		
	}


	#endregion

}
