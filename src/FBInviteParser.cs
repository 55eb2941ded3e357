/*
 * Extracts invited people's IDs from the URL an invite dialog returns.
 */
using UnityEngine;
using System.Text.RegularExpressions;
using System;
using System.Collections.Generic;

public class FBInviteParser : MonoBehaviour {

	public static string ParseTextTest = " to%5B0%5D=100000000000001&to%5B1%5D=100000000000002&request=100000000000003";

	/// <summary>
	/// Captures the digits after each to[n]= as id. \d* also accepts an empty index or value.
	/// </summary>
	private const string pattern = "to\\[\\d*\\]=(?<id>\\d*)";

	public static List<string> GetInvitedPeople(string responseURL) {

		try {


			List<string> invitedPeople = new List<string>();

			// A null URL, a too-short one or any parse error reaches the catch and gives an empty
			// list.
			if (responseURL.Length < 2) {
				throw new Exception("URL too short");
			}

			// Turns %5B and %5D into brackets so the pattern can match. ParseTextTest yields two
			// ids, and its request entry is skipped.
			string decodedResponseURL = Uri.UnescapeDataString(responseURL);
			
			MatchCollection matches = Regex.Matches(decodedResponseURL, FBInviteParser.pattern);
			
			foreach (Match match in matches) {
				
				invitedPeople.Add(match.Groups["id"].Value);
				
			}
			
			return invitedPeople;

		}
		catch (Exception) {

			return new List<string>();

		}

	}

}
