/*
 * Moves user data between GamePrefs and the master-server client's user module. Login
 * authenticates with a platform id, then LoadUser copies the user packet into GamePrefs and starts
 * four requests: stats, categories, inventory and avatars. On the login path a CallbackCounter of
 * four reports each finished stage and loads the lobby when all four are done. UpdateUser later
 * refreshes the same data without the counter, reusing the platform and id saved by Login. The
 * Send methods push GamePrefs back in the same shapes LoadUser reads.
 */
using System;
using System.Collections.Generic;
using Barebones.MasterServer;
using Barebones.Networking;
using IxnoTec.Lib.ChameleonVariables;
using IxnoTec.Protocol;
using IxnoTec.Server.Modules;

namespace IxnoTec.Client
{
	public class UserDatabaseRequestManager
	{
		public static int AuthStageCounter = 5;
		public delegate void Callback(string error);

		private static LoginType Platform;
		private static string PlatformIdentifier;
		private static CallbackCounter counter;


		public UserDatabaseRequestManager()
		{
		}
		
		public static void Login(LoginType type, string id, string password, Callback onFailCallback)
		{
			// An existing session skips authentication and goes straight to the lobby.
			if (Msf.Client.Auth.IsLoggedIn)
			{
				SceneLoader.LoadLobbyScene();
				return;
			}
			
			// These are kept for UpdateUser and SendUserInventory, which take no login parameters.
			// Both depend on Login having run first.
			Platform = type;
			PlatformIdentifier = id;

			Msf.Client.Auth.LogInWithPlatform(type, id, delegate(UserPacket packet, string error)
			{
				if (packet == null || error != null)
				{
					LogoSceneController.LoginFailed();
					// Only the exact server error text "Wrong version" gets a fixed message
					// string. Every other failure passes null to the callback.
					if ("Wrong version".Equals(error))
					{
						onFailCallback("Устаревшая версия приложения");
					}
					else
					{
						onFailCallback(null);
					}
					Logs.Error(error);
					return;
				}
				
				LoadUser(true, packet);
				LogoSceneController.Instance.ServerAuthStageFinished();
			}, password);
		}
		
		public static void UpdateUser(Callback callback)
		{
			Msf.Client.UserModule.GetUser(Platform, PlatformIdentifier, delegate(UserPacket packet, string error)
			{
				if (packet == null || error != null)
				{
					Logs.Error(error);
					callback(error);
					return;
				}
				
				LoadUser(false, packet);
				callback(null);
			});
		}

		private static void LoadUser(bool isLoginScene, UserPacket packet)
		{
			GamePrefs.UserId = packet.UserId;
			GamePrefs.PlayerName = packet.Username;
			GamePrefs.CurrentAvatar = packet.AvatarId;
			GamePrefs.Gloves = new IntChameleon(packet.Gloves);
			GamePrefs.Coins = new IntChameleon(packet.Raccoons);

			// Timers arrive as strings. A null or empty string clears the nullable timer, and any
			// other value must parse as a long or Convert throws.
			if (!string.IsNullOrEmpty(packet.BaikohTimer))
				GamePrefs.BaikohTimer = Convert.ToInt64(packet.BaikohTimer);
			else
				GamePrefs.BaikohTimer = null;
			if (!string.IsNullOrEmpty(packet.GlovesTimer))
				GamePrefs.GlovesTimer = Convert.ToInt64(packet.GlovesTimer);
			else
				GamePrefs.GlovesTimer = null;
			if (!string.IsNullOrEmpty(packet.DailyBonusTimer))
				GamePrefs.DailyBonusTimer = Convert.ToInt64(packet.DailyBonusTimer);
			else
				GamePrefs.DailyBonusTimer = null;

			if (isLoginScene)
			{
				// Each login creates a new counter that expects four callbacks. UpdateUser passes
				// false, so the loaders never touch the counter on that path.
				counter = new CallbackCounter(4, false);
				counter.OnTriggered += LoadLobby;
				counter.OnChanged += AuthStage;
			}
			
			LoadUserStats(isLoginScene);
			LoadCategories(isLoginScene);
			LoadUserInventory(isLoginScene);
			LoadUserAvatars(isLoginScene);
		}

		private static void LoadUserStats(bool doCallback)
		{
			Msf.Client.UserModule.GetUserStatistics(GamePrefs.UserId, delegate(UserStatisticsPacket packet, string error)
			{
				// A failed stage reports a login failure and never calls the counter, so the lobby
				// is not loaded.
				if (packet == null)
				{
					LogoSceneController.LoginFailed();
					return;
				}
				
				GamePrefs.BaikohPlayed = packet.BaikohPlayed;
				GamePrefs.BaikohEarned = packet.BaikohEarned;
				GamePrefs.DuelsPlayed = packet.DuelsPlayed;
				GamePrefs.DuelsWon = packet.DuelsWon;
				// The dictionary keys are category numbers as strings. Sorting them numerically
				// puts "10" after "9", so position i in each array follows key order, the same 0,
				// 1, 2… keys SendUserStats writes.
				List<string> keys1 = new List<string>(packet.CategoryAnswersCorrect.Keys);
				List<string> keys2 = new List<string>(packet.CategoryAnswersDone.Keys);
				keys1.Sort((string i1, string i2) => Convert.ToInt32(i1) - Convert.ToInt32(i2));
				keys2.Sort((string i1, string i2) => Convert.ToInt32(i1) - Convert.ToInt32(i2));
				int[] correct = new int[keys1.Count], done = new int[keys2.Count];
				for (int i = 0; i < keys2.Count; i++)
				{
					correct[i] = Convert.ToInt32(packet.CategoryAnswersCorrect[keys1[i]]);
					done[i] = Convert.ToInt32(packet.CategoryAnswersDone[keys2[i]]);
				}
				GamePrefs.SuggestedQuestions = packet.SuggestedQuestionsCount;
				GamePrefs.CategoryAnswersCorrect = correct;
				GamePrefs.CategoryAnswersDone = done;

				if (doCallback)
				{
					counter.Callback();
				}
			});
		}

		private static void LoadCategories(bool doCallback)
		{
			// Categories are fetched once. If the store is already filled, the stage counts as
			// finished at once.
			if (CategoriesStore.IsInitialized())
			{
				if (doCallback)
				{
					counter.Callback();
				}
				return;
			}
			
			Msf.Client.UserModule.GetQuestionCategories(delegate(CategoriesPacket packet, string error)
			{
				if (packet == null)
				{
					LogoSceneController.LoginFailed();
					return;
				}
				
				CategoriesStore.Init(packet.Categories);

				if (doCallback)
				{
					counter.Callback();
				}
			});
		}

		private static void LoadUserInventory(bool doCallback)
		{
			Msf.Client.UserModule.GetUserInventory(GamePrefs.UserId, delegate(UserInventoryPacket packet, string error)
			{
				if (packet == null)
				{
					LogoSceneController.LoginFailed();
					return;
				}
				
				// Boosters are sorted by id, and the total must be exactly 21 or this throws. The
				// first 9 are action boosters and the next 12 are category boosters. With
				// SendUserInventory's numbering, id 10 lands in CategoryBoosters[0].
				UserInventoryPacket.Booster[] sorted = packet.Boosters.ToArray();
				Array.Sort(sorted, delegate(UserInventoryPacket.Booster b1, UserInventoryPacket.Booster b2) { return b1.BoosterId - b2.BoosterId; });

				if (sorted.Length != 9 + 12)
				{
					throw new Exception("Broken inventory!");
				}
				
				int[] aBoosters = new int[9];
				for (int i = 0; i < 9; i++)
				{
					aBoosters[i] = sorted[i].Count;
				}

				GamePrefs.ActionBoosters = aBoosters;
				
				int[] cBoosters = new int[12];
				for (int i = 0; i < 12; i++)
				{
					cBoosters[i] = sorted[i + 9].Count;
				}
				
				GamePrefs.CategoryBoosters = cBoosters;
				
				// Prices are read from the same sorted positions as the counts, so both arrays
				// share one index per booster.
				int[] prices = new int[9];
				for (int i = 0; i < 9; i++)
				{
					prices[i] = sorted[i].Price;
				}
				
				GamePrefs.BoostersPrices = prices;
				
				int[] categoryPrices = new int[12];
				for (int i = 0; i < 12; i++)
				{
					categoryPrices[i] = sorted[i + 9].Price;
				}

				GamePrefs.CategoryBoostersPrices = categoryPrices;

				if (doCallback)
				{
					counter.Callback();
				}
			});
		}

		private static void LoadUserAvatars(bool doCallback)
		{
			Msf.Client.UserModule.GetUserAvatars(GamePrefs.UserId, delegate(int[] avatars)
			{
				if (avatars == null)
				{
					LogoSceneController.LoginFailed();
					return;
				}
				GamePrefs.AvailableAvatars = new List<int>(avatars);
				if (doCallback)
				{
					counter.Callback();
				}
			});
		}

		private static void AuthStage(int stage)
		{
			// Each finished stage advances the logo scene's progress once, whatever stage number
			// the counter passes in.
			LogoSceneController.Instance.ServerAuthStageFinished();
		}

		private static void LoadLobby()
		{
			// Runs once all four stages have called back, and hands the async lobby load to the
			// logo scene controller.
			LogoSceneController.Instance.AuthFinished(SceneLoader.LoadLobbySceneAsync());
		}
		
		public static void SendUser()
		{
			// Null timers are sent as empty strings, which LoadUser turns back into null.
			UserPacket user = new UserPacket
			{
				UserId = GamePrefs.UserId,
				Username = GamePrefs.PlayerName,
				AvatarId = GamePrefs.CurrentAvatar,
				Gloves = GamePrefs.Gloves.Value,
				Raccoons = GamePrefs.Coins.Value,
				DailyBonusTimer = GamePrefs.DailyBonusTimer.HasValue ? GamePrefs.DailyBonusTimer.ToString() : string.Empty,
				BaikohTimer = GamePrefs.BaikohTimer.HasValue ? GamePrefs.BaikohTimer.ToString() : string.Empty,
				GlovesTimer = GamePrefs.GlovesTimer.HasValue ? GamePrefs.GlovesTimer.ToString() : string.Empty
			};
			Msf.Client.UserModule.SendUser(user);
		}
		
		public static void SendUserStats()
		{
			Dictionary<string, string> correct = new Dictionary<string, string>();
			Dictionary<string, string> done = new Dictionary<string, string>();
			int[] data = GamePrefs.CategoryAnswersCorrect;
			for (int i = 0; i < data.Length; i++)
			{
				// The keys are array indices as strings, which LoadUserStats reads back in numeric
				// order.
				correct.Add(i.ToString(), data[i].ToString());
			}
			data = GamePrefs.CategoryAnswersDone;
			for (int i = 0; i < data.Length; i++)
			{
				done.Add(i.ToString(), data[i].ToString());
			}
			UserStatisticsPacket user = new UserStatisticsPacket
			{
				UserId = GamePrefs.UserId,
				BaikohPlayed = GamePrefs.BaikohPlayed,
				BaikohEarned = GamePrefs.BaikohEarned,
				DuelsPlayed = GamePrefs.DuelsPlayed,
				DuelsWon = GamePrefs.DuelsWon,
				SuggestedQuestionsCount = GamePrefs.SuggestedQuestions,
				CategoryAnswersCorrect = correct,
				CategoryAnswersDone = done
			};
			Msf.Client.UserModule.SendUserStats(user);
		}
		
		public static void SendUserInventory()
		{
			UserInventoryPacket user = new UserInventoryPacket
			{
				UserId = GamePrefs.UserId,
				PlatformId = PlatformIdentifier,
				Boosters = new List<UserInventoryPacket.Booster>()
			};

			// Ids are 1-based and continuous. Action booster i gets id i+1 and category booster i
			// gets id length+i+1, so with 9 action boosters, category 0 is id 10.
			int[] boosters = GamePrefs.ActionBoosters;
			int length = boosters.Length;
			for (int i = 0; i < length; i++)
			{
				user.Boosters.Add(new UserInventoryPacket.Booster
				{
					BoosterId = i + 1,
					Count = boosters[i]
				});
			}

			int[] categoryBoosters = GamePrefs.CategoryBoosters;
			int categoryLength = categoryBoosters.Length;
			for (int i = 0; i < categoryLength; i++)
			{
				user.Boosters.Add(new UserInventoryPacket.Booster
				{
					BoosterId = i + length + 1,
					Count = categoryBoosters[i]
				});
			}
			
			Msf.Client.UserModule.SendUserInventory(user);
		}
	}
}
