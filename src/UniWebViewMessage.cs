using UnityEngine;
using System.Collections.Generic;

public struct UniWebViewMessage {
	public string rawMessage { get; private set; }
	public string scheme { get; private set; }
	public string path { get; private set; }
	public Dictionary<string, string> args { get; private set; }
	
	public UniWebViewMessage(string rawMessage) {
		this.rawMessage = rawMessage;
		var messageSplits = rawMessage.Split(new string[] {"://"}, 2, System.StringSplitOptions.None);
		if (messageSplits.Length>=2) {
			this.scheme = messageSplits[0];
			
			string pathAndArgs = string.Empty;
			for(int i=1; i<messageSplits.Length; i++) {
				pathAndArgs+=messageSplits[i];		
			}
			
			var argsSplits = pathAndArgs.Split("?"[0]);
			this.path = argsSplits[0].TrimEnd(new char[] {'/'});
			this.args = new Dictionary<string, string>();
			if (argsSplits.Length>1) {
				var args = argsSplits[1].Split("&"[0]);
				for(int i=0; i<args.Length; i++) {
					// Only the text between the first and second '=' is kept as the value.
					var keyPair = args[i].Split("="[0]);
					if (keyPair.Length>1) {
						this.args[keyPair[0]]=WWW.UnEscapeURL(keyPair[1]);
					}
				}
			}
		} else {
			// Without "://", no field but rawMessage is set, so args stays null.
			Debug.LogError("Bad url scheme. Can not be parsed to UniWebViewMessage: "+rawMessage);
		}

	}
}
