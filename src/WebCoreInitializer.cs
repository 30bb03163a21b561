/*
 * Starts the Awesomium web core with verbose logging, skipping the call if it is already
 * initialized.
 */
using UnityEngine;
using Awesomium.Unity;
using Awesomium.Core;

public class WebCoreInitializer : MonoBehaviour {


	void Awake () {
		if (!WebCore.IsInitialized)
			WebCore.Initialize (new WebConfig () { LogLevel = LogLevel.Verbose });
	}
}
