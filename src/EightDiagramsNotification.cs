/*
 * Converts the bagua status message into Global.eightDiagramsLeftMin, and sends the bagua request
 * at application start.
 */
using UnityEngine;
using InterSource;
using InterMsg;

internal class EightDiagramsNotification
{
	public static void ApplicationStart ()
	{
		Global.mInterClient.IconTalk("bagua", string.Empty, "100");
	}

	public static void ParseMsg (string msg)
	{
		if (msg.Contains ("<bagua>")) {
			EightDiagramsState state = EightDiagramsMsg.ParseUIShowXml (msg);
			
			if (state != null) {
				int interval = 21600;
				// leftTimeSec 21000 gives 600 s, then 600/60 + 1 = 11 minutes.
				int timeBlink = interval - state.leftTimeSec;
				if (timeBlink < 0) {
					timeBlink = 0;
				}
				Global.eightDiagramsLeftMin = timeBlink / 60 + 1;
			}
		}
		
	}
}
