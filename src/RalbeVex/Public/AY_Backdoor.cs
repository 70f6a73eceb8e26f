/*
 * Parses a free-text debug command into a lowercase main command plus a list of integer arguments,
 * then runs the matching developer action. Actions include toggling test or debug flags, writing
 * overrides into AY_Data, or showing device, build or screen info in an alert dialog. DealCommand
 * does the parsing and HandleCommand does the dispatch, and the returned bool tells whether any
 * branch recognized the command. State-changing commands end with a confirmation dialog; commands
 * that already opened an info dialog skip it.
 */
using System.Text.RegularExpressions;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace RalbeVex.Public
{
	public class AY_Backdoor 
	{
		public static bool DealCommand(string cmd)
		{
			AY_Debug.Log("AY_Backdoor cmd:\n"+cmd);

			// Applied after lowercasing, this strips leading characters that are not letters and
			// trailing ones that are not letters or digits, so "  Showfps 1!" becomes "showfps 1".
			Regex regex_ignore = new Regex(@"(^[^a-z]*)|([^a-z0-9]*$)");
			// The main command is the leading run of letters, '-', '_' and ','. For
			// "debuginterval_video30" it is "debuginterval_video" and "30" is left for the
			// arguments.
			Regex regex_main_cmd = new Regex(@"(^[a-z\-_,]*)");
			// Matches ranges such as "3-7" or "-2--5", where each bound may carry its own minus
			// sign.
			Regex regex_num_range = new Regex(@"^\-?[0-9]+-\-?[0-9]+$");
			Regex regex_num = new Regex(@"^\-?[0-9]+$");

			cmd = cmd.ToLower();
			cmd = regex_ignore.Replace(cmd, string.Empty);
			string main_cmd = regex_main_cmd.Match(cmd).Groups[0].Value;
			string arg_cmd = cmd.Substring(main_cmd.Length);

			// Splitting on commas and spaces leaves empty pieces, for example from the space after
			// the command; those match neither pattern and are dropped.
			string[] actionArray = arg_cmd.Split(new char[]{',',' '}); 
			List<int> int_args = new List<int>();
			foreach (string actionStr in actionArray) {
				string num_cmd = Regex.Replace(actionStr, " ", string.Empty); //for space;
				if (regex_num_range.IsMatch(num_cmd)) {
					// The search starts at index 1 so that a leading minus on the start bound is
					// not taken as the separator. For "-2--5", dash is 2, giving -2 and -5, which
					// are swapped into -5..-2.
					int dash = num_cmd.IndexOf('-', 1);
					int start = int.Parse(num_cmd.Substring(0, dash));
					int end = int.Parse(num_cmd.Substring(dash + 1));
					if (start > end) {
						int temp = end;
						end = start;
						start = temp;
					}
					// Ranges expand inclusively and duplicates are skipped, so "1-3,2" yields
					// 1,2,3. Digits beyond the int range make int.Parse throw out of DealCommand.
					for (int x = start; x <= end;x++) {
						if (!int_args.Contains(x)) {
							int_args.Add(x);
						}
					}
				} else if (regex_num.IsMatch(num_cmd))
				{
					int num = int.Parse(num_cmd);
					if (!int_args.Contains(num)) {
						int_args.Add(num);
					}
				}
			}


			return HandleCommand(main_cmd,int_args);
		}

		private static bool HandleCommand(string mainCmd,List<int> intArgs) {
			bool handled = false;
			// closeDoor true means a handled command is confirmed by a dialog at the end; info
			// commands set it false.
			bool closeDoor = true;
			//check sub command
			if (mainCmd == "buyfree") 
			{
				AY_IAPMgr.isTestMode = true;
				handled = true;
			} 
			else if (mainCmd == "buyfreeclose") 
			{
				AY_IAPMgr.isTestMode = false;
				handled = true;
			}else if (mainCmd.StartsWith("debuginterval_"))
			{
				// The ad type is the text after the first underscore, for example
				// "debuginterval_video" gives "video"; the prefix always contains '_', so index 1
				// exists.
				string ad_type = mainCmd.Split('_')[1];
				AY_Debug.Log("AY_Backdoor ad_type: "+ad_type);
				// Without a numeric argument the stored value defaults to 60.
				int arg = 60;
				if (intArgs!=null && intArgs.Count > 0) {
					arg = intArgs[0];
				}
				AY_Data.SetInt(AY_Const.CATEG_SYS,"debug_interval_"+ad_type,arg,true);
				handled  = true;
			}else if (mainCmd.StartsWith("rmdebuginterval_"))
			{
				// Deletes the key written by the debuginterval branch above.
				string ad_type = mainCmd.Split('_')[1];
				AY_Debug.Log("AY_Backdoor ad_type: "+ad_type);
				AY_Data.DeleteKey(AY_Const.CATEG_SYS,"debug_interval_"+ad_type,true);
				handled  = true;
			}else if (mainCmd.StartsWith("debugnofirst_"))
			{
				string ad_type = mainCmd.Split('_')[1];
				AY_Debug.Log("AY_Backdoor ad_type: "+ad_type);
				int arg = 60;
				if (intArgs!=null && intArgs.Count > 0) {
					arg = intArgs[0];
				}
				AY_Data.SetInt(AY_Const.CATEG_SYS,"debug_no_first_seconds_"+ad_type,arg,true);
				handled  = true;
			}else if (mainCmd.StartsWith("rmdebugnofirst_"))
			{
				string ad_type = mainCmd.Split('_')[1];
				AY_Debug.Log("AY_Backdoor ad_type: "+ad_type);
				AY_Data.DeleteKey(AY_Const.CATEG_SYS,"debug_no_first_seconds_"+ad_type,true);
				handled  = true;
			}else if (mainCmd == "resolution") {
				string info = string.Format("screen: {0}x{1} dpi:{2}",Screen.width,Screen.height,Screen.dpi);
				if (AY_Utils.GetCanvasRoot() != null) {
					info += string.Format("\ncanvas: {0}x{1}",AY_Utils.GetCanvasRoot().GetComponent<RectTransform>().sizeDelta.x,AY_Utils.GetCanvasRoot().GetComponent<RectTransform>().sizeDelta.y);
				}
				AY_Utils.OpenAlertDialog("Resolution", info, "Cancel", null);
				handled = true;
				closeDoor = false;
			} else if (mainCmd == "chartboostid") {
				string appId = string.Empty;
				string appSecret = string.Empty;
				// Target type 1 uses the iOS settings; any other value uses the selected Android
				// ones.
				int targetType = AY_Utils.GetTargetType();
				if (targetType == 1) {
					appId = ChartboostSDK.CBSettings.getIOSAppId();
					appSecret = ChartboostSDK.CBSettings.getIOSAppSecret();
				} else {
					appId = ChartboostSDK.CBSettings.getSelectAndroidAppId();
					appSecret = ChartboostSDK.CBSettings.getSelectAndroidAppSecret();
				}
				AY_Debug.Log("ChartboostId "+appId);
				AY_Utils.OpenAlertDialog("ChartboostId", appId+"|"+appSecret, "Cancel", null);
				handled = true;
				closeDoor = false;
			} else if (mainCmd == "did") {
				AY_Utils.OpenAlertDialog("DeviceId", AY_Utils.GetDeviceId(), "Cancel", null);
				handled = true;
				closeDoor = false;
			} else if (mainCmd == "uuid") {
				AY_Utils.OpenAlertDialog("DeviceUuid", AY_Utils.GetDeviceUuid(), "Cancel", null);
				handled = true;
				closeDoor = false;
			} else if (mainCmd == "fbuid") {
				string fbUId;
				if (AY_Facebook.GetUserId() != null) {
					fbUId = AY_Facebook.GetUserId();
				} else {
					fbUId = "Can't get fbuId";
				}
				AY_Debug.Log("fbuid: "+ fbUId);
				AY_Utils.OpenAlertDialog("fbuId", fbUId, "Cancel", null);
				handled = true;
				closeDoor = false;
			}else if (mainCmd == "debuglog") {
				// Defaults to 1, so a bare "debuglog" turns logging on.
				int logOpen = 1;
				if (intArgs!=null && intArgs.Count > 0) {
					logOpen = intArgs[0];
				}
				AY_RalbeVex.SetDebug(logOpen);
				handled = true;
			}else if (mainCmd == "debuggta") {
				int logOpen = 1;
				if (intArgs!=null && intArgs.Count > 0) {
					logOpen = intArgs[0];
				}
				RalbeVex.Private.AY_GTA_Uploader.SetDebug((logOpen!=0));
				handled  = true;
			}else if (mainCmd == "showfps") {
				// Defaults to 0 and only values above 0 show the counter, so a bare "showfps"
				// hides it.
				int showOpen = 0;
				if (intArgs!=null && intArgs.Count > 0) {
					showOpen = intArgs[0];
				}
				RalbeVex.Private.AY_FPSInfo.ShowFPS((showOpen>0));
				handled  = true;
			} else if (mainCmd == "setfps") {
				// A bare "setfps" sets the target frame rate to 60.
				int fps = 60;
				if (intArgs!=null && intArgs.Count > 0) {
					fps = intArgs[0];
				}
				Application.targetFrameRate = fps;
				handled  = true;
			} else if (mainCmd == "buildtime") {
				string buildTime = RalbeVex.Private.RalbeVexSettings.GetBuildTime();
				AY_Utils.OpenAlertDialog("Build Time", buildTime, "OK", null);
				handled = true;
				closeDoor = false;
			}else if (mainCmd == "sandbox") {
				int open = 1;
				if (intArgs!=null && intArgs.Count > 0) {
					open = intArgs[0];
				}
				AY_Data.SetInt(AY_Const.CATEG_SYS,"sandbox",open,true);
				handled = true;
			}else if (mainCmd.StartsWith("getdata,")) {
				string[] keys = mainCmd.Split(',');
				if (keys.Length == 2) {
					RalbeVex.Private.AY_LogHelper.AddLog(AY_Data.GetJsonNode(keys[1]).ToString());
					handled = true;
				}else if (keys.Length > 2) {
					RalbeVex.Private.AY_LogHelper.AddLog(AY_Data.GetString(keys[1],keys[2],string.Empty));
					handled = true;
				}
			}else if (mainCmd.StartsWith("setdata,")) {
				string[] keys = mainCmd.Split(',');
				// Needs category, key and value. The value is lowercased and ends before any digit
				// or space, because the parsing stops the main command there.
				if (keys.Length > 3) {
					AY_Data.SetString(keys[1],keys[2],keys[3],true);
					handled = true;
				}
			}else if (mainCmd == "resetproduct") {
				AY_IAPMgr.RestAllUnConsumableProduct();
                handled = true;
                closeDoor = true;
			}else if (mainCmd == "ver") {
                AY_Utils.OpenAlertDialog("ver", AY_Data.GetString(AY_Const.CATEG_CFG, "ver_string", string.Empty), "OK", null);
                handled = true;
                closeDoor = false;
			} else if (mainCmd == "admobteston") {
				AY_Data.SetInt(AY_Data.STR_SYS, "key_admob_test_mode", 1, true);
				handled = true;
				closeDoor = true;
			} else if (mainCmd == "admobtestoff") {
				AY_Data.SetInt(AY_Data.STR_SYS, "key_admob_test_mode", 0, true);
				handled = true;
				closeDoor = true;
			} else if (mainCmd == "resizebanner") {
				// A negative height removes the override and any other value stores it; with no
				// argument the command stays unhandled.
				if (intArgs!=null && intArgs.Count > 0) {
					if(intArgs[0] < 0)
					{
						AY_Data.DeleteKey(AY_Data.STR_SYS,"ad_banner_height", true);
					}else
					{
						AY_Data.SetInt(AY_Data.STR_SYS,"ad_banner_height",intArgs[0],true);
					}
					AY_AdsUtils.ResizeADBanner();
					handled = true;
				} 
			}

			if (handled && closeDoor) {
				// For example, a handled "setfps" shows "setfps: True".
				AY_Utils.OpenAlertDialog("AY_Backdoor", mainCmd+": "+handled.ToString(), "OK", null);
			}
            AY_Debug.Log("AY_Backdoor handle cmd: "+handled);
			return handled;
		}
	}

}
