using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using net;
using UnityEngine;
using Xunit;

public class GameServerTests : IDisposable
{
	private readonly GameServer.Server m_server;
	private readonly HttpClient m_http = new HttpClient();
	private string m_session;

	public GameServerTests()
	{
		m_server = Play.Serve();
	}

	public void Dispose()
	{
		Play.Unserve(m_server);
		m_http.Dispose();
	}

	private T Post<T>(string path, drop.RequestBaseAnonymous req)
	{
		if (req is drop.RequestBase with_session)
		{
			with_session.sessionId = m_session;
		}
		StringContent content = new StringContent(JsonUtility.ToJson(req), Encoding.UTF8, "application/json");
		string body = m_http.PostAsync(m_server.BaseUrl + "/" + path, content).Result.Content.ReadAsStringAsync().Result;
		return JsonUtility.FromJson<T>(body);
	}

	private void Create(string uuid)
	{
		m_session = Post<ResponseAccountCreate>("account/create", new RequestAccountCreate { uuid = uuid, name = "Tester" }).sessionId;
	}

	[Fact]
	public void GachaAndPresentShowInTheNextAnswers()
	{
		Create("uuid-1");
		MasterGacha gacha = Post<ResponseMasterGetList>("master/get_list", new RequestMasterGetList()).masterGacha.Find(a => a.cost_item_id == "itm_jewel");
		ResourceInfo before = Post<ResponseUserProfile>("user/profile", new RequestUserProfile()).resource;
		ResponseShopGacha drawn = Post<ResponseShopGacha>("shop/gacha", new RequestShopGacha { gachaId = gacha.id, lotCount = gacha.draw_count });
		ResourceInfo after = Post<ResponseUserProfile>("user/profile", new RequestUserProfile()).resource;
		Assert.Equal(gacha.draw_count, drawn.cards.Count);
		Assert.Equal(before.freeJewel + before.payJewel - gacha.cost_count, after.freeJewel + after.payJewel);

		long id = Post<ResponsePresentGetList>("present/get_list", new RequestPresentGetList()).presents[0].presentId;
		ResponsePresentReceive received = Post<ResponsePresentReceive>("present/receive", new RequestPresentReceive { presentIds = new List<long> { id } });
		Assert.Equal(new List<long> { id }, received.receivedIds);
		Assert.DoesNotContain(Post<ResponsePresentGetList>("present/get_list", new RequestPresentGetList()).presents, a => a.presentId == id);
	}

	[Fact]
	public void InheritCodeMovesTheAccountAndAWrongCodeIsRefused()
	{
		Create("old-device");
		string code = Post<ResponseUserRegisterInherit>("user/register_inherit", new RequestUserRegisterInherit()).inheritCode;

		ResponseAccountInherit wrong = Post<ResponseAccountInherit>("account/inherit", new RequestAccountInherit { uuid = "new-device", inheritCode = "nosuchcode" });
		Assert.Equal(drop.SystemErrorCode.NOT_EXISTS_INHERIT_CODE, wrong.statusCode);

		ResponseAccountInherit moved = Post<ResponseAccountInherit>("account/inherit", new RequestAccountInherit { uuid = "new-device", inheritCode = code });
		Assert.Equal(1, moved.state);
		Assert.Equal(0, Post<ResponseAccountLogin>("account/login", new RequestAccountLogin { uuid = "new-device", accountId = moved.accountId }).statusCode);
		Assert.Equal(drop.SystemErrorCode.NOT_EXISTS_USER_ID, Post<ResponseAccountLogin>("account/login", new RequestAccountLogin { uuid = "old-device", accountId = moved.accountId }).statusCode);
	}

	[Fact]
	public void AcceptingARequestMakesFriendsOnce()
	{
		Create("uuid-2");
		OtherProfileInfo applied = Post<ResponseFriendGetList>("friend/get_list", new RequestFriendGetList()).friends.Find(a => a.friendState == 2);
		ResponseFriendAccept accepted = Post<ResponseFriendAccept>("friend/accept", new RequestFriendAccept { targetUserId = applied.userId });
		Assert.Equal(3, accepted.otherProfile.friendState);
		Assert.Equal(drop.SystemErrorCode.FRIEND_STATUS_ERROR, Post<ResponseFriendAccept>("friend/accept", new RequestFriendAccept { targetUserId = applied.userId }).statusCode);
	}
}
