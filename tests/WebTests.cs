/*
 * Checks what the game posts to the two stats hosts, and its analytics call, by capturing console
 * output. The local web server prints each posted form as "host/path body", so counting those
 * lines counts the posts. The tests run as a guest, as a portal user whose details come from the
 * server's user list, with one host answering "error", and at startup.
 */
using System;
using UnityEngine;
using Xunit;

public class WebTests
{
	const string First = "battle-stats.example/ Action=", Second = "research-host.example/experiment/ Action=";

	static int Count(string output, string part)
	{
		// Counts occurrences of part: "xAxA".Split("A") gives three pieces, so two.
		return output.Split(part).Length - 1;
	}

	[Fact]
	public void StartPostsAccessWithDefaultsThenOneUpdateEveryThreeSeconds()
	{
		// The 6.5 s after start hold two three-second updates; submitting while not connected only
		// warns.
		string s = Play.Output(() => { Play.Start("Menu"); Play.Until(() => false, 6.5f); KongregateAPI.Submit("Wins", 1); });
		Assert.Contains(First + "Access&Name=Guest&Portal=Desktop&", s);
		Assert.Contains(Second + "Access&Name=Guest&", s);
		// A guest posts -1, 0 or none for the portal details it lacks.
		Assert.Contains("&Level=-1&Points=-1&PrivateFlag=0&Gender=none&Age=-1&NumberOfFriends=-1&OperatingSystem=LinuxPlayer&", s);
		Assert.Equal(2, Count(s, First + "Update"));
		Assert.Equal(2, Count(s, Second + "Update"));
		Assert.Contains("Warning: You are attempting to submit a statistic without being connected", s);
		Assert.DoesNotContain("[page] call", s);
	}

	[Fact]
	public void PortalConnectReadsTheUsersInfoAndTalksToThePage()
	{
		Play.Start("Menu");
		Engine.Step();
		string s = Play.Output(() => {
			// The payload "101|pixelfan|token" gives the user id and name; the other details come
			// from the user_info reply.
			Host.Execute("send KongregateAPIObject(Clone) OnKongregateAPILoaded 101|pixelfan|token");
			Play.Until(() => false, 6.5f);
			KongregateAPI.Submit("Wins", 3);
		});
		Assert.True(KongregateAPI.Connected);
		Assert.Equal((101, "pixelfan", "Kongregate"), (KongregateAPI.UserId, KongregateAPI.Username, KongregateAPI.Portal));
		Assert.Equal((12, 340, 2, false, "female", 24), (KongregateAPI.Level, KongregateAPI.Points, KongregateAPI.NumberOfFriends, KongregateAPI.Private, KongregateAPI.Gender, KongregateAPI.Age));
		Assert.StartsWith("{\"success\":true,\"user_id\":101,", KongregateAPI.Others);
		Assert.Contains(First + "Access&Name=pixelfan&Portal=Kongregate&", s);
		Assert.Contains(Second + "Access&Name=pixelfan&", s);
		Assert.Contains("&Level=12&Points=340&PrivateFlag=0&Gender=female&Age=24&NumberOfFriends=2&", s);
		Assert.Equal(2, Count(s, First + "Update"));
		Assert.Equal(2, Count(s, Second + "Update"));
		Assert.Contains("[page] call kongregate.stats.submit(Wins, 3)", s);
		Host.Execute("send KongregateAPIObject(Clone) GetBrowser Mozilla/5.0 (X11)");
		// GetBrowser with no text keeps the browser name already set.
		Host.Execute("send KongregateAPIObject(Clone) GetBrowser");
		Assert.Equal("Mozilla/5.0 (X11)", KongregateAPI.Browser);
		Play.Start("Menu");
		Host.Execute("send KongregateAPIObject(Clone) OnKongregateAPILoaded 103|quietmoth|token");
		Play.Until(() => false, 0.5f);
		Assert.Equal((true, "none", 0), (KongregateAPI.Private, KongregateAPI.Gender, KongregateAPI.NumberOfFriends));
	}

	[Fact]
	public void AnErrorIsAskedAgainFiveTimesAtMostAndQuitPostsToBoth()
	{
		Func<string, string> answer = WebServices.Server.StatsAnswer;
		// The server's answer hook is static and shared by every test, so it is restored in
		// finally.
		WebServices.Server.StatsAnswer = where => where.StartsWith("battle") ? "error" : "ok";
		try {
			string s = Play.Output(() => {
				Play.Start("Menu");
				Play.Until(() => false, 1f);
				KongregateAPI.Instance.StartPost("Quit");
				Play.Until(() => false, 1f);
			});
			// The host answering "error" gets each post five times, the other host once.
			Assert.Equal(5, Count(s, First + "Access"));
			Assert.Equal(1, Count(s, Second + "Access"));
			Assert.Equal(5, Count(s, First + "Quit&Name=Guest&"));
			Assert.Equal(1, Count(s, Second + "Quit&Name=Guest&"));
		} finally {
			WebServices.Server.StatsAnswer = answer;
		}
	}

	[Fact]
	public void AnalyticSendsThePublicAddress()
	{
		// The address is what the server reports as the client's, here loopback.
		Assert.Contains("[analytics] IP IP=127.0.0.1", Play.Output(() => { Play.Start("Menu"); Engine.Step(); }));
	}
}
