/*
 * Harmony patches on the game's ChatBox and Commands classes add mod-defined chat commands and
 * their autocomplete. RegisterCommand stores a handler under its id and appends the id to the
 * shared Commands list, and the ChatBox Awake postfix appends the game's own command names to the
 * same list. The ChatCommand prefix splits each sent message and calls the handler whose id
 * matches the first word, then still lets the game's method run. The PredictCommands prefix always
 * returns false, so it fully replaces the game's suggestion logic: it suggests the first listed
 * command matching the typed prefix, or a player name after "/kick".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using HarmonyLib;
using UnityEngine;

namespace SuperMuckApi
{
	[HarmonyPatch]
	public static class CommandManager
	{
		public static readonly List<string> Commands = new List<string>();

		public delegate void Command(string[] Args);

		private static Dictionary<string, Command> RegisteredCommands = new Dictionary<string, Command>();
		
		public static void RegisterCommand(string id, Command command)
		{
			Console.WriteLine("REGISTERED COMMAND " + id);
			// Dictionary.Add throws on a duplicate id, so a second registration of the same id
			// fails before the id is added to Commands.
			RegisteredCommands.Add(id, command);
			Commands.Add(id);
		}
		
		[HarmonyPatch(typeof(ChatBox), "Awake")]
		[HarmonyPostfix]
		static void Awake(ChatBox __instance)
		{
			foreach (string muckCommand in __instance.commands)
			{
				Commands.Add(muckCommand);
			}
		}
		
		[HarmonyPatch(typeof(ChatBox), "ChatCommand")]
		[HarmonyPrefix]
		public static bool ChatCommand(string message)
		{
			Console.WriteLine(message);
			string command = message.Split(' ')[0].Substring(1);
			
			// Args keeps the command name at index 0: "/give Wood 5" gives command "give" and Args
			// ["give", "Wood", "5"].
			string[] Args = message.Substring(1).Split(' ');

			foreach (string key in RegisteredCommands.Keys)
			{
				if (key == command)
				{
					RegisteredCommands[key].Invoke(Args);
				}
			}
			
			// Returning true lets the game's ChatCommand run after any mod handler.
			return true;
		}
		
		[HarmonyPatch(typeof(Commands), "PredictCommands")]
		[HarmonyPrefix]
		public static bool PredictCommands(Commands __instance, ref string ___suggestedText)
		{
			if (!ChatBox.Instance.typing)
			{
				if (__instance.suggestText.text != "")
				{
					___suggestedText = "";
					__instance.suggestText.text = "";
				}

				return false;
			}

			___suggestedText = "";
			string inputFieldText = __instance.inputField.text;
			if (inputFieldText.Length < 1)
				return false;
			
			string lastWord = inputFieldText.Split(' ').Last();
			if (lastWord.Length < 1)
				return false;

			string firstChar = lastWord[0].ToString();
			string remainingText = lastWord.Remove(0, 1);
			
			if (firstChar == "/")
			{
				foreach (string command in Commands)
				{
					// The first match in list order wins, and a bare "/" gives an empty prefix
					// that matches the first entry.
					if (command.StartsWith(remainingText))
					{
						___suggestedText = inputFieldText;
						// The untyped rest of the command is appended: typing "/gi" with a command
						// "give" suggests "/give".
						___suggestedText += command.Substring(remainingText.Length);
						return false;
					}
				}
			}
			
			
			// typedName is everything after the first space, so for "/kick bo" it is "bo".
			int nameStart = inputFieldText.IndexOf(" ", StringComparison.Ordinal) + 1;
			string typedName = inputFieldText.Substring(nameStart);
			string[] words = inputFieldText.Split();
			if (words.Length < 2)
			{
				return false;
			}
			if (words[0] == "/kick")
			{
				foreach (Client client in Server.clients.Values)
				{
					// Matching is a case-insensitive substring test, and the first client found in
					// the dictionary's order is suggested.
					if (client != null && client.player != null && client.player.username.ToLower().Contains(typedName.ToLower()))
					{
						___suggestedText = words[0] + " ";
						___suggestedText += client.player.username;
						break;
					}
				}
			}
			
			return false;
		}
	}
}
