/*
 * Runs social features against a real HTTP server provided by GameServerFixture: registering a
 * name, the friend lists, votes and likes, promo codes, Facebook linking and failure when the
 * server cannot be reached. The fixture is shared by the whole class, and its URL reaches the game
 * through the PETOGOTCHI_SERVER_URL environment variable, which is set per test and cleared on
 * dispose. Each new folder acts as a separate device, so several players in one test can see each
 * other through the server. Because names stay registered on the shared server, each test uses
 * names of its own.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using Talvovik.EntitySystem;
using Petogotchi.Example;
using UnityEngine;
using Xunit;

using static Petogotchi.Tests.SceneTests;

namespace Petogotchi.Tests
{
	/// <summary>Each test's players (one data folder, so one device, each) against the server stand-in the class starts.</summary>
	public class SocialTests : IClassFixture<GameServerFixture>, IDisposable
	{
		private readonly GameServerFixture server;

		public SocialTests(GameServerFixture server)
		{
			EntitySystem.Clear();
			this.server = server;
			// The variable is set before any player starts, so that the client reads this server's
			// address.
			Environment.SetEnvironmentVariable("PETOGOTCHI_SERVER_URL", server.Url);
		}

		public void Dispose()
		{
			Environment.SetEnvironmentVariable("PETOGOTCHI_SERVER_URL", null);
			// The Facebook user variable is cleared too, so that a linked identity never carries
			// into another test.
			Environment.SetEnvironmentVariable(FacebookSignIn.UserVariable, null);
		}

		static string Folder()
		{
			return Directory.CreateTempSubdirectory().FullName;
		}

		/// <summary>A first start on a new device, its offer of the tutorial closed.</summary>
		static Player NewPlayer(string folder)
		{
			Player player = Started(folder);
			// Escape closes the tutorial offer that a first start opens.
			player.Execute("key Escape");
			return player;
		}

		/// <summary>The address of a port nothing listens on.</summary>
		static string DownUrl()
		{
			TcpListener free = new TcpListener(IPAddress.Loopback, 0);
			// Port 0 lets the system choose a free port; stopping the listener right away leaves
			// that port closed, so requests to it fail to connect.
			free.Start();
			free.Stop();
			return "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port;
		}

		static int Stat(string name)
		{
			return TalvovikManager.Instance.attributes[name].Value;
		}

		/// <summary>Opens the Social menu, unregistered, and types the name into the pop-up it opens.</summary>
		static void Register(Player player, string name)
		{
			player.Execute("press LaunchSocialScroller");
			// Typing into the name field submits the name, and the one-second wait covers the
			// server's answer.
			player.Execute("type PopUpContentTypeB(Clone)/SelectableObjectBaseSprite " + name);
			player.Wait(1);
		}

		const string NameError = "PopUpContainer(Clone)/PopUpContentTypeB(Clone)/DescriptionText";

		[Fact]
		public void ANameOfSixLettersNotTakenRegistersAndUploadsTheSave()
		{
			Player player = NewPlayer(Folder());
			Register(player, "Rex");
			// "Rex" has 3 letters, fewer than 6, so it is refused; typing "saurus" afterwards is
			// expected to give rexsaurus.
			Assert.Equal("The name must be at least 6 letters long.", Text(NameError));
			player.Execute("type PopUpContentTypeB(Clone)/SelectableObjectBaseSprite saurus");
			player.Wait(1);
			Assert.True(NetClient.instance.isRegistered);
			// The alias is stored in lower case, as rexsaurus.
			Assert.Equal("rexsaurus", NetClient.instance.alias.Text);
			Assert.Null(GameObject.Find("PopUpContainer(Clone)"));
			// The fixture's /view endpoint returns the stored save for a userId, which shows that
			// registering uploaded the save.
			string save = new HttpClient().PostAsync(server.Url + "/view", new FormUrlEncodedContent(new[] { new System.Collections.Generic.KeyValuePair<string, string>("userId", "rexsaurus") }))
				.Result.Content.ReadAsStringAsync().Result;
			Assert.Contains("\"Text\":\"rexsaurus\"", save);

			player = NewPlayer(Folder());
			// RexSaurus is refused as taken, so names are compared without regard to case.
			Register(player, "RexSaurus");
			Assert.Equal("That name is not available.", Text(NameError));
			Assert.False(NetClient.instance.isRegistered);
		}

		[Fact]
		public void ListsShowTheServersRowsARowOpensThatPetAndALikePaysCoins()
		{
			string likedFolder = Folder();
			Player player = NewPlayer(likedFolder);
			// Size 100 gives this pet a scale of 1 when a friend views it, against the viewer's
			// own 0.62.
			TalvovikManager.Instance.attributes["Size"].Value = 100;
			Register(player, "likedpet");
			player.Quit();

			player = NewPlayer(Folder());
			Register(player, "fanofpets");
			player.Execute("tap SocialScroller 0");
			player.Wait(1);
			UIScrollList list = GameObject.Find("GUI/SocialScroller").GetComponent<UIScrollList>();
			int row = Row(list, "likedpet");
			Assert.Equal("0", list.GetItem(row).transform.FindChild("VotesText").GetComponent<tk2dTextMesh>().text);
			player.Execute("tap SocialScroller " + row);
			player.Wait(1);
			Assert.True(FriendViewManager.friendView);
			Assert.Equal("likedpet", Text("FriendRoom/PriceText"));
			Assert.Equal(1f, GameObject.Find("Pet").transform.localScale.x, 3);
			// A vote that does not reach the server leaves the vote button to try again.
			NetClient.instance.serverURL = DownUrl();
			player.Execute("press VotedFriendRoom");
			player.Wait(1);
			Assert.Equal("", Text("FriendRoom/VotingText"));
			NetClient.instance.serverURL = server.Url;
			player.Execute("press VotedFriendRoom");
			player.Wait(1);
			Assert.Equal(1, Stat("Votes"));
			player.Execute("press ReturnToSocialScroller");
			player.Execute("press BackSectionSocialScroller");
			player.Execute("tap SocialScroller 1");
			// Row 1 of the top menu is expected to list the pets this player voted for.
			Assert.Equal("likedpet", list.GetItem(0).Data);
			// A second view of a pet voted for hides the vote button.
			player.Execute("tap SocialScroller 0");
			player.Wait(1);
			// The friend room is opened again from that list, and the vote button is not offered
			// there.
			Assert.Equal("[player] not found: VotedFriendRoom", Said(player, "press VotedFriendRoom"));
			player.Execute("press CloseFriendRoom");
			Assert.Equal(0.62f, GameObject.Find("Pet").transform.localScale.x, 3);
			// After leaving the friend room, the player's own pet and stats are back in place.
			Assert.Equal("80 80 100 100", string.Join(" ", Text("HungerText"), Text("HappinessText"), Text("HealthText"), Text("PowerText")));
			player.Execute("press LaunchSocialScroller");
			player.Execute("tap SocialScroller 3");
			player.Wait(1);
			Assert.True(FriendViewManager.friendView);
			Assert.NotEqual("fanofpets", Text("FriendRoom/PriceText"));
			player.Execute("press CloseFriendRoom");
			player.Quit();

			// The liked player's next session pays 100 coins a like and says so.
			player = Started(likedFolder);
			Assert.Equal(1, Stat("Likes"));
			// The like pays 100 coins at the next start: the 600 starting coins plus 100.
			Assert.Equal(600 + 100, Stat("Coins"));
			Assert.Equal("+ 1", Text("PopUpContainer(Clone)/PopUp2ContentTypeB(Clone)/SizeText2"));
			Assert.Equal("+ 100", Text("PopUpContainer(Clone)/PopUp2ContentTypeB(Clone)/SizeText3"));
			player.Execute("key Escape");
			player.Execute("press LaunchSocialScroller");
			// Row 2 of the menu is expected to list the players who liked this pet.
			player.Execute("tap SocialScroller 2");
			player.Wait(1);
			Assert.Equal("fanofpets", GameObject.Find("GUI/SocialScroller").GetComponent<UIScrollList>().GetItem(0).Data);
		}

		static string Said(Player player, string command)
		{
			TextWriter console = Console.Out;
			StringWriter said = new StringWriter();
			Console.SetOut(said);
			// The console is restored in finally even when Execute throws, and only the trimmed
			// text printed in between is returned.
			try { player.Execute(command); }
			finally { Console.SetOut(console); }
			return said.ToString().Trim();
		}

		/// <summary>Social, then Top: the rows the server's answer lists.</summary>
		static int TopRows(Player player)
		{
			player.Execute("press LaunchSocialScroller");
			player.Execute("tap SocialScroller 0");
			player.Wait(1);
			// Count is the number of rows after the one-second wait, so 0 means no answer from the
			// server was listed.
			return GameObject.Find("GUI/SocialScroller").GetComponent<UIScrollList>().Count;
		}

		[Fact]
		public void AfterAMinigameTheSocialMenuStillGetsTheServersAnswers()
		{
			Player player = NewPlayer(Folder());
			Register(player, "jumperpet");
			player.Execute("press LaunchGamesMenu");
			player.Execute("tap MinigamesScroller 1");
			player.Wait(0.5f);
			// Loading MainScene again leaves the minigame, after which the social menu must still
			// get answers from the server.
			Application.LoadLevel("MainScene");
			player.Wait(0.5f);
			Assert.NotEqual(0, TopRows(player));
			Assert.Null(GameObject.Find("TryingToConnect(Clone)"));
		}

		[Fact]
		public void APromoCodePaysOnceRegisteredAWrongOneShowsTheError()
		{
			Player player = NewPlayer(Folder());
			player.Execute("press CoinsButton");
			player.Execute("type VirtualGoodsScroller/SelectableObjectBaseSprite welcome");
			// Entering a code before registering opens the name pop-up first.
			Assert.Equal("NAME", Text("PopUpContainer(Clone)/TitleText"));
			player.Execute("type PopUpContentTypeB(Clone)/SelectableObjectBaseSprite codeuser");
			player.Wait(1);
			player.Execute("press VirtualGoodsScroller/ButtonTry");
			player.Wait(1);
			// After registering, ButtonTry sends the code, and welcome is expected to pay 500 on
			// top of the 600.
			Assert.Equal(600 + 500, Stat("Coins"));
			Assert.Equal("Code accepted!", Text("VirtualGoodsScroller/DescriptionItem(Clone)/TitleText"));
			Assert.Contains("1100", PlayerPrefs.GetString(TalvovikManager.SAVE_KEY));
			player.Execute("type VirtualGoodsScroller/SelectableObjectBaseSprite x");
			player.Wait(1);
			// A wrong code shows its error and leaves the coins at 1100.
			Assert.Equal("That code is not valid.", Text("VirtualGoodsScroller/DescriptionItem(Clone)/TitleText"));
			Assert.Equal(1100, Stat("Coins"));
		}

		[Fact]
		public void FacebookLinksThePlayerAndAnotherDeviceGetsItsSaveBack()
		{
			// FacebookSignIn reads the signed-in user from this variable, so its value plays the
			// role of the Facebook account.
			Environment.SetEnvironmentVariable(FacebookSignIn.UserVariable, "fb-1001");
			string linked = Folder();
			Player player = NewPlayer(linked);
			Register(player, "cloudpet");
			TalvovikManager.Instance.attributes["Coins"].Value = 777;
			player.Execute("press TryFacebookLogin");
			// The pause command runs after the login; the check that follows expects the level
			// pop-up to read connected.
			player.Execute("pause");
			player.Wait(1);
			player.Execute("press LaunchLevelPopUp");
			Assert.Equal("Facebook connected", Text("PopUpContainer(Clone)/PopUpContentTypeE(Clone)/facebookText"));
			player.Quit();

			player = NewPlayer(Folder());
			player.Execute("press TryFacebookLogin");
			// A new device signing in with the same account is expected to get the linked save
			// back: the same alias and the 777 coins.
			player.Wait(2);
			Assert.Equal("MainScene", Application.loadedLevelName);
			Assert.Equal("cloudpet", NetClient.instance.alias.Text);
			Assert.Equal(777, Stat("Coins"));
			Assert.NotEqual(0, TopRows(player));

			// The device keeps its session: a restart still reads connected, another device does not.
			Environment.SetEnvironmentVariable(FacebookSignIn.UserVariable, null);
			player = Started(linked);
			player.Execute("press LaunchLevelPopUp");
			Assert.Equal("Facebook connected", Text("PopUpContainer(Clone)/PopUpContentTypeE(Clone)/facebookText"));
			player.Quit();

			player = NewPlayer(Folder());
			player.Execute("press LaunchLevelPopUp");
			Assert.Equal("Connect with Facebook", Text("PopUpContainer(Clone)/PopUpContentTypeE(Clone)/facebookText"));
			player.Execute("key Escape");
			player.Execute("press TryFacebookLogin");
			player.Wait(1);
			// A new device without a Facebook user gets the connection error dialog.
			Assert.Equal("Could not connect to Facebook.", Text("PopUpContainer(Clone)/DialogContentTypeA(Clone)/TitleText"));
		}

		[Fact]
		public void WithTheServerDownEachRequestEndsInTheNetworkError()
		{
			// This test sets the unreachable address itself, before the player starts.
			Environment.SetEnvironmentVariable("PETOGOTCHI_SERVER_URL", DownUrl());
			Player player = NewPlayer(Folder());
			Register(player, "lonelypet");
			Assert.Equal("No connection to the server.", Text(NameError));
			// Tapping the top list while offline is expected to end in the save error, with no
			// connecting indicator left behind.
			player.Execute("tap SocialScroller 0");
			player.Wait(1);
			Assert.Equal("Could not save your data. Try again later.", Text("PopUpContainer(Clone)/PopUpContentTypeC(Clone)/DescriptionText"));
			Assert.Null(GameObject.Find("TryingToConnect(Clone)"));
		}
	}
}
