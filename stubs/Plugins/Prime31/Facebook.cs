// Stand-in for the Prime31 Facebook plug-in's Graph client (headless): no network; a small in-memory graph holding the local user, test-added friends and everything the game posts, answering its Graph requests from that.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;
using UnityEngine;

namespace Prime31
{
	/// <summary>
	/// Answers Graph paths as the game uses them: "me" (or a user id), "/friends",
	/// "/invitable_friends", "/permissions", "/scores", "/apprequests",
	/// "/objects/ns:type" (create an object), "/ns:action" (publish or list actions),
	/// "/ns:action/type" (objects the user published with that action), "?ids=a,b" and a bare
	/// node id (read, update, delete). A leading version segment ("v2.0") is ignored. Every
	/// answer is delivered before the call returns. There are no friends unless a test adds
	/// them; the local user's id is LocalUserId.
	/// </summary>
	public class Facebook
	{
		public const string LocalUserId = "100000000000001";
		public const string LocalUserName = "Local Player";

		public static Facebook instance = new Facebook();

		/// <summary>
		/// Application id put on scores and requests. Unset by default, so scores carry no
		/// application; a test sets it to the game's app id to have scores read back.
		/// </summary>
		public static string applicationId;

		private class User
		{
			public string id;
			public string name;
			public bool installed;
		}

		private class GraphObject
		{
			public string id;
			public string ownerId;
			public string type;
			public Dictionary<string, object> fields = new Dictionary<string, object>();
			public string createdTime;
			public string updatedTime;
		}

		private class GraphAction
		{
			public string id;
			public string userId;
			public string name;
			public string objectType;
			public string objectId;
			public string createdTime;
		}

		private class AppRequest
		{
			public string id;
			public string fromId;
			public string toId;
			public string title;
			public string message;
			public string data;
			public string createdTime;
		}

		private bool m_LoggedIn;
		private readonly List<string> m_Granted = new List<string>();
		private readonly List<User> m_Friends = new List<User>();
		private readonly Dictionary<string, long> m_Scores = new Dictionary<string, long>();
		private readonly Dictionary<string, GraphObject> m_Objects = new Dictionary<string, GraphObject>();
		private readonly List<GraphAction> m_Actions = new List<GraphAction>();
		private readonly List<AppRequest> m_Requests = new List<AppRequest>();
		private readonly List<Dictionary<string, object>> m_Posts = new List<Dictionary<string, object>>();
		private long m_NextId = 900000000000000;

		#region Test and host calls

		/// <summary>Test call: makes this user a friend of the local user (ids should be digits, as real ones are).</summary>
		public static void AddFriend(string zId, string zName, bool zInstalled)
		{
			User friend = new User();
			friend.id = zId;
			friend.name = zName;
			friend.installed = zInstalled;
			instance.m_Friends.Add(friend);
		}

		/// <summary>Test call: forgets the session, friends and everything posted.</summary>
		public static void Reset()
		{
			instance = new Facebook();
			applicationId = null;
		}

		/// <summary>Shares and photos posted so far, oldest first.</summary>
		public List<Dictionary<string, object>> Posts
		{
			get { return new List<Dictionary<string, object>>(m_Posts); }
		}

		#endregion

		#region Session (used by FacebookAndroid)

		internal bool IsLoggedIn
		{
			get { return m_LoggedIn; }
		}

		internal void LogIn(string[] zPermissions)
		{
			m_LoggedIn = true;
			Grant(zPermissions);
		}

		internal void LogOut()
		{
			m_LoggedIn = false;
		}

		internal void Grant(string[] zPermissions)
		{
			if (zPermissions == null)
			{
				return;
			}
			foreach (string permission in zPermissions)
			{
				if (!string.IsNullOrEmpty(permission) && !m_Granted.Contains(permission))
				{
					m_Granted.Add(permission);
				}
			}
		}

		/// <summary>Sends one request to each recipient; returns the id they share (each copy is "id_recipient").</summary>
		internal string SendRequest(List<string> zRecipients, string zTitle, string zMessage, string zData)
		{
			string requestId = NewId();
			string now = Now();
			foreach (string recipient in zRecipients)
			{
				AppRequest request = new AppRequest();
				request.id = requestId + "_" + recipient;
				request.fromId = LocalUserId;
				request.toId = recipient;
				request.title = zTitle;
				request.message = zMessage;
				request.data = zData;
				request.createdTime = now;
				m_Requests.Add(request);
			}
			return requestId;
		}

		internal string Share(Dictionary<string, object> zParameters)
		{
			string postId = LocalUserId + "_" + NewId();
			Dictionary<string, object> post = new Dictionary<string, object>(zParameters);
			post["id"] = postId;
			post["created_time"] = Now();
			m_Posts.Add(post);
			return postId;
		}

		#endregion

		#region Plug-in calls

		/// <summary>The session is valid exactly while the local user is logged in.</summary>
		public void checkSessionValidityOnServer(Action<bool> zCompletionHandler)
		{
			zCompletionHandler(m_LoggedIn);
		}

		/// <summary>There is no picture to fetch without a network, so the handler gets null.</summary>
		public void fetchProfileImageForUserId(string zUserId, Action<Texture2D> zCompletionHandler)
		{
			zCompletionHandler(null);
		}

		/// <summary>
		/// Only the message and the image's length (as "bytes") are kept; the image itself is
		/// dropped, whereas the plug-in uploads the photo.
		/// </summary>
		public void postImage(byte[] zImage, string zMessage, Action<string, object> zCompletionHandler)
		{
			if (!m_LoggedIn)
			{
				zCompletionHandler("(#2500) an active access token must be used", null);
				return;
			}
			Dictionary<string, object> photo = new Dictionary<string, object>();
			photo.Add("message", zMessage);
			photo.Add("bytes", zImage != null ? zImage.Length : 0);
			string postId = Share(photo);
			Debug.Log("[Facebook stand-in] photo posted " + postId + ": " + zMessage);
			Dictionary<string, object> result = new Dictionary<string, object>();
			result.Add("id", postId);
			result.Add("post_id", postId);
			zCompletionHandler(null, result);
		}

		public void graphRequest(string zPath, HTTPVerb zVerb, Dictionary<string, object> zParameters, Action<string, object> zCompletionHandler)
		{
			string error = null;
			object result = null;
			if (!m_LoggedIn)
			{
				error = "(#2500) an active access token must be used";
			}
			else
			{
				try
				{
					result = Route(zPath, zVerb, zParameters ?? new Dictionary<string, object>());
				}
				catch (GraphError e)
				{
					error = e.Message;
				}
			}
			if (error != null)
			{
				Debug.Log("[Facebook stand-in] " + zVerb + " " + zPath + " -> " + error);
			}
			zCompletionHandler(error, error != null ? null : result);
		}

		#endregion

		#region Graph routing

		private class GraphError : Exception
		{
			public GraphError(string zMessage) : base(zMessage)
			{
			}
		}

		private object Route(string zPath, HTTPVerb zVerb, Dictionary<string, object> zParameters)
		{
			string path = zPath == null ? string.Empty : zPath.Trim();
			Dictionary<string, string> query = new Dictionary<string, string>();
			// Only the "ids" query parameter is read, and only on a path with no node; others,
			// such as "fields" or "limit", are parsed but ignored, whereas the Graph API shapes
			// its answer by them.
			int q = path.IndexOf('?');
			if (q >= 0)
			{
				foreach (string pair in path.Substring(q + 1).Split('&'))
				{
					int eq = pair.IndexOf('=');
					if (eq > 0)
					{
						query[Uri.UnescapeDataString(pair.Substring(0, eq))] = Uri.UnescapeDataString(pair.Substring(eq + 1));
					}
				}
				path = path.Substring(0, q);
			}
			List<string> segments = new List<string>();
			foreach (string segment in path.Split('/'))
			{
				if (segment.Length > 0)
				{
					segments.Add(Uri.UnescapeDataString(segment));
				}
			}
			if (segments.Count > 0 && IsVersion(segments[0]))
			{
				segments.RemoveAt(0);
			}

			if (segments.Count == 0)
			{
				string ids;
				if (zVerb == HTTPVerb.GET && query.TryGetValue("ids", out ids))
				{
					return LookUpIds(ids);
				}
				throw new GraphError("(#100) bad request: no node given");
			}

			string nodeId = segments[0] == "me" ? LocalUserId : segments[0];
			if (segments.Count == 1)
			{
				return RouteNode(nodeId, zVerb, zParameters);
			}

			User user = FindUser(nodeId);
			if (user == null)
			{
				throw new GraphError("(#803) some of the aliases you requested do not exist: " + nodeId + " (not found)");
			}
			string edge = segments[1];
			if (edge == "friends" && zVerb == HTTPVerb.GET)
			{
				return ListFriends(user);
			}
			if (edge == "invitable_friends" && zVerb == HTTPVerb.GET)
			{
				return ListInvitableFriends(user);
			}
			if (edge == "permissions" && zVerb == HTTPVerb.GET)
			{
				return ListPermissions(user);
			}
			if (edge == "scores")
			{
				if (zVerb == HTTPVerb.GET)
				{
					return ListScores(user);
				}
				if (zVerb == HTTPVerb.POST)
				{
					return PostScore(user, zParameters);
				}
			}
			if (edge == "apprequests" && zVerb == HTTPVerb.GET)
			{
				return ListRequests(user);
			}
			if (edge == "objects" && segments.Count == 3 && zVerb == HTTPVerb.POST)
			{
				return CreateObject(user, segments[2], zParameters);
			}
			if (edge.Contains(":"))
			{
				if (segments.Count == 2 && zVerb == HTTPVerb.POST)
				{
					return PublishAction(user, edge, zParameters);
				}
				if (segments.Count == 2 && zVerb == HTTPVerb.GET)
				{
					return ListActions(user, edge);
				}
				if (segments.Count == 3 && zVerb == HTTPVerb.GET)
				{
					return ListActionObjects(user, edge, segments[2]);
				}
			}
			// Any other edge or verb gets this error here, though the Graph API serves many more
			// edges than the few matched above.
			throw new GraphError("(#100) bad request: unsupported " + zVerb + " " + string.Join("/", segments));
		}

		private static bool IsVersion(string zSegment)
		{
			if (zSegment.Length < 2 || zSegment[0] != 'v' || !char.IsDigit(zSegment[1]))
			{
				return false;
			}
			for (int i = 1; i < zSegment.Length; i++)
			{
				if (!char.IsDigit(zSegment[i]) && zSegment[i] != '.')
				{
					return false;
				}
			}
			return true;
		}

		private object RouteNode(string zId, HTTPVerb zVerb, Dictionary<string, object> zParameters)
		{
			if (zVerb == HTTPVerb.GET)
			{
				object node = DescribeNode(zId);
				if (node == null)
				{
					throw new GraphError("(#803) object " + zId + " not found");
				}
				return node;
			}
			if (zVerb == HTTPVerb.POST)
			{
				GraphObject graphObject;
				if (!m_Objects.TryGetValue(zId, out graphObject) || graphObject.ownerId != LocalUserId)
				{
					throw new GraphError("(#100) bad request: object " + zId + " not found");
				}
				ApplyObjectFields(graphObject, zParameters);
				graphObject.updatedTime = Now();
				return Success();
			}
			// DELETE
			if (m_Objects.Remove(zId) || m_Requests.RemoveAll(r => r.id == zId) > 0 || m_Actions.RemoveAll(a => a.id == zId) > 0)
			{
				return Success();
			}
			throw new GraphError("(#803) object " + zId + " not found");
		}

		private Dictionary<string, object> LookUpIds(string zIds)
		{
			Dictionary<string, object> result = new Dictionary<string, object>();
			foreach (string raw in zIds.Split(','))
			{
				string id = raw.Trim();
				if (id.Length == 0 || result.ContainsKey(id))
				{
					continue;
				}
				object node = DescribeNode(id == "me" ? LocalUserId : id);
				if (node != null)
				{
					result.Add(id, node);
				}
			}
			return result;
		}

		private object DescribeNode(string zId)
		{
			User user = FindUser(zId);
			if (user != null)
			{
				return DescribeUser(user, true);
			}
			GraphObject graphObject;
			if (m_Objects.TryGetValue(zId, out graphObject))
			{
				return DescribeObject(graphObject);
			}
			foreach (AppRequest request in m_Requests)
			{
				if (request.id == zId)
				{
					return DescribeRequest(request);
				}
			}
			foreach (GraphAction action in m_Actions)
			{
				if (action.id == zId)
				{
					return DescribeAction(action);
				}
			}
			return null;
		}

		#endregion

		#region Users, friends, permissions, scores, requests

		private User FindUser(string zId)
		{
			// Only the local user and test-added friends exist here, so any other user id is
			// reported as not found, whereas the service resolves any existing user.
			if (zId == LocalUserId)
			{
				User me = new User();
				me.id = LocalUserId;
				me.name = LocalUserName;
				me.installed = true;
				return me;
			}
			foreach (User friend in m_Friends)
			{
				if (friend.id == zId)
				{
					return friend;
				}
			}
			return null;
		}

		private static Dictionary<string, object> DescribeUser(User zUser, bool zWithPicture)
		{
			Dictionary<string, object> result = new Dictionary<string, object>();
			result.Add("id", zUser.id);
			result.Add("name", zUser.name);
			if (zWithPicture)
			{
				result.Add("picture", NoPicture());
			}
			return result;
		}

		// Without a network there is no picture, so the address is empty and marked as a silhouette.
		private static Dictionary<string, object> NoPicture()
		{
			Dictionary<string, object> data = new Dictionary<string, object>();
			data.Add("url", string.Empty);
			data.Add("is_silhouette", true);
			Dictionary<string, object> picture = new Dictionary<string, object>();
			picture.Add("data", data);
			return picture;
		}

		private Dictionary<string, object> ListFriends(User zUser)
		{
			List<object> data = new List<object>();
			if (zUser.id == LocalUserId)
			{
				foreach (User friend in m_Friends)
				{
					Dictionary<string, object> entry = DescribeUser(friend, false);
					entry.Add("installed", friend.installed);
					Dictionary<string, object> score = ScoreEntry(friend);
					if (score != null)
					{
						List<object> scores = new List<object>();
						scores.Add(score);
						Dictionary<string, object> scoreEdge = new Dictionary<string, object>();
						scoreEdge.Add("data", scores);
						entry.Add("score", scoreEdge);
					}
					data.Add(entry);
				}
			}
			return Page(data);
		}

		private Dictionary<string, object> ListInvitableFriends(User zUser)
		{
			List<object> data = new List<object>();
			if (zUser.id == LocalUserId)
			{
				foreach (User friend in m_Friends)
				{
					if (!friend.installed)
					{
						data.Add(DescribeUser(friend, true));
					}
				}
			}
			return Page(data);
		}

		private Dictionary<string, object> ListPermissions(User zUser)
		{
			List<object> data = new List<object>();
			if (zUser.id == LocalUserId)
			{
				foreach (string permission in m_Granted)
				{
					Dictionary<string, object> entry = new Dictionary<string, object>();
					entry.Add("permission", permission);
					entry.Add("status", "granted");
					data.Add(entry);
				}
			}
			return Page(data);
		}

		private Dictionary<string, object> ScoreEntry(User zUser)
		{
			long score;
			if (!m_Scores.TryGetValue(zUser.id, out score))
			{
				return null;
			}
			Dictionary<string, object> entry = new Dictionary<string, object>();
			entry.Add("user", DescribeUser(zUser, false));
			entry.Add("score", score);
			if (applicationId != null)
			{
				Dictionary<string, object> application = new Dictionary<string, object>();
				application.Add("id", applicationId);
				entry.Add("application", application);
			}
			return entry;
		}

		private Dictionary<string, object> ListScores(User zUser)
		{
			List<object> data = new List<object>();
			Dictionary<string, object> entry = ScoreEntry(zUser);
			if (entry != null)
			{
				data.Add(entry);
			}
			return Page(data);
		}

		private object PostScore(User zUser, Dictionary<string, object> zParameters)
		{
			object value;
			long score;
			if (zUser.id != LocalUserId || !zParameters.TryGetValue("score", out value) || value == null
				|| !long.TryParse(value.ToString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out score))
			{
				throw new GraphError("(#100) bad request: score must be a whole number posted for the local user");
			}
			m_Scores[zUser.id] = score;
			Debug.Log("[Facebook stand-in] score " + score + " posted");
			return Success();
		}

		private Dictionary<string, object> ListRequests(User zUser)
		{
			List<object> data = new List<object>();
			foreach (AppRequest request in m_Requests)
			{
				if (request.toId == zUser.id)
				{
					data.Add(DescribeRequest(request));
				}
			}
			return Page(data);
		}

		private Dictionary<string, object> DescribeRequest(AppRequest zRequest)
		{
			Dictionary<string, object> result = new Dictionary<string, object>();
			result.Add("id", zRequest.id);
			if (applicationId != null)
			{
				Dictionary<string, object> application = new Dictionary<string, object>();
				application.Add("id", applicationId);
				result.Add("application", application);
			}
			result.Add("from", DescribeUserRef(zRequest.fromId));
			result.Add("to", DescribeUserRef(zRequest.toId));
			if (zRequest.title != null)
			{
				result.Add("title", zRequest.title);
			}
			if (zRequest.message != null)
			{
				result.Add("message", zRequest.message);
			}
			if (zRequest.data != null)
			{
				result.Add("data", zRequest.data);
			}
			result.Add("created_time", zRequest.createdTime);
			return result;
		}

		private Dictionary<string, object> DescribeUserRef(string zId)
		{
			User user = FindUser(zId);
			Dictionary<string, object> result = new Dictionary<string, object>();
			result.Add("id", zId);
			if (user != null)
			{
				result.Add("name", user.name);
			}
			return result;
		}

		#endregion

		#region Objects and actions

		private object CreateObject(User zUser, string zType, Dictionary<string, object> zParameters)
		{
			if (zUser.id != LocalUserId)
			{
				throw new GraphError("(#200) objects can only be created for the local user");
			}
			GraphObject graphObject = new GraphObject();
			graphObject.id = NewId();
			graphObject.ownerId = zUser.id;
			graphObject.type = zType;
			graphObject.createdTime = Now();
			graphObject.updatedTime = graphObject.createdTime;
			ApplyObjectFields(graphObject, zParameters);
			m_Objects.Add(graphObject.id, graphObject);
			Dictionary<string, object> result = new Dictionary<string, object>();
			result.Add("id", graphObject.id);
			return result;
		}

		// The "object" parameter is the object's JSON text (title, description, data ...).
		private static void ApplyObjectFields(GraphObject zObject, Dictionary<string, object> zParameters)
		{
			object text;
			if (!zParameters.TryGetValue("object", out text) || text == null)
			{
				return;
			}
			Dictionary<string, object> fields;
			try
			{
				using (JsonDocument document = JsonDocument.Parse(text.ToString()))
				{
					fields = ToValue(document.RootElement) as Dictionary<string, object>;
				}
			}
			catch (JsonException)
			{
				throw new GraphError("(#100) bad request: object is not valid JSON");
			}
			if (fields == null)
			{
				throw new GraphError("(#100) bad request: object must be a JSON object");
			}
			foreach (KeyValuePair<string, object> field in fields)
			{
				zObject.fields[field.Key] = field.Value;
			}
		}

		// JSON to the plug-in's result shapes: objects as dictionaries, arrays as lists, whole
		// numbers as long. Text "true"/"false" comes back as a boolean, as the service types
		// boolean object properties.
		private static object ToValue(JsonElement zElement)
		{
			switch (zElement.ValueKind)
			{
				case JsonValueKind.Object:
					Dictionary<string, object> dict = new Dictionary<string, object>();
					foreach (JsonProperty property in zElement.EnumerateObject())
					{
						dict[property.Name] = ToValue(property.Value);
					}
					return dict;
				case JsonValueKind.Array:
					List<object> list = new List<object>();
					foreach (JsonElement item in zElement.EnumerateArray())
					{
						list.Add(ToValue(item));
					}
					return list;
				case JsonValueKind.String:
					string s = zElement.GetString();
					bool flag;
					if (bool.TryParse(s, out flag))
					{
						return flag;
					}
					return s;
				case JsonValueKind.Number:
					long whole;
					if (zElement.TryGetInt64(out whole))
					{
						return whole;
					}
					return zElement.GetDouble();
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				default:
					return null;
			}
		}

		private Dictionary<string, object> DescribeObject(GraphObject zObject)
		{
			Dictionary<string, object> result = new Dictionary<string, object>();
			foreach (KeyValuePair<string, object> field in zObject.fields)
			{
				result[field.Key] = field.Value;
			}
			result["id"] = zObject.id;
			result["type"] = zObject.type;
			result["created_time"] = zObject.createdTime;
			result["updated_time"] = zObject.updatedTime;
			return result;
		}

		// The parameter naming an existing object (its type as the key, its id as the value)
		// is what the action is published with.
		private object PublishAction(User zUser, string zActionName, Dictionary<string, object> zParameters)
		{
			if (zUser.id != LocalUserId)
			{
				throw new GraphError("(#200) actions can only be published for the local user");
			}
			foreach (KeyValuePair<string, object> parameter in zParameters)
			{
				string objectId = parameter.Value as string;
				if (objectId != null && m_Objects.ContainsKey(objectId))
				{
					GraphAction action = new GraphAction();
					action.id = NewId();
					action.userId = zUser.id;
					action.name = zActionName;
					action.objectType = parameter.Key;
					action.objectId = objectId;
					action.createdTime = Now();
					m_Actions.Add(action);
					Dictionary<string, object> result = new Dictionary<string, object>();
					result.Add("id", action.id);
					return result;
				}
			}
			throw new GraphError("(#100) bad request: the action names no existing object");
		}

		private Dictionary<string, object> ListActions(User zUser, string zActionName)
		{
			List<object> data = new List<object>();
			foreach (GraphAction action in m_Actions)
			{
				if (action.userId == zUser.id && action.name == zActionName && m_Objects.ContainsKey(action.objectId))
				{
					data.Add(DescribeAction(action));
				}
			}
			return Page(data);
		}

		private Dictionary<string, object> DescribeAction(GraphAction zAction)
		{
			Dictionary<string, object> result = new Dictionary<string, object>();
			result.Add("id", zAction.id);
			result.Add("from", DescribeUserRef(zAction.userId));
			result.Add("type", zAction.name);
			result.Add("created_time", zAction.createdTime);
			Dictionary<string, object> data = new Dictionary<string, object>();
			GraphObject graphObject;
			if (m_Objects.TryGetValue(zAction.objectId, out graphObject))
			{
				Dictionary<string, object> objectRef = new Dictionary<string, object>();
				objectRef.Add("id", graphObject.id);
				object title;
				if (graphObject.fields.TryGetValue("title", out title))
				{
					objectRef.Add("title", title);
				}
				objectRef.Add("type", graphObject.type);
				data.Add(zAction.objectType, objectRef);
			}
			result.Add("data", data);
			return result;
		}

		// Each object the user published with this action, once, newest action first.
		private Dictionary<string, object> ListActionObjects(User zUser, string zActionName, string zObjectType)
		{
			List<object> data = new List<object>();
			List<string> seen = new List<string>();
			for (int i = m_Actions.Count - 1; i >= 0; i--)
			{
				GraphAction action = m_Actions[i];
				GraphObject graphObject;
				if (action.userId == zUser.id && action.name == zActionName && action.objectType == zObjectType
					&& !seen.Contains(action.objectId) && m_Objects.TryGetValue(action.objectId, out graphObject))
				{
					seen.Add(action.objectId);
					data.Add(DescribeObject(graphObject));
				}
			}
			return Page(data);
		}

		#endregion

		#region Helpers

		// Everything fits on one page, so there is never a "paging.next".
		private static Dictionary<string, object> Page(List<object> zData)
		{
			Dictionary<string, object> result = new Dictionary<string, object>();
			result.Add("data", zData);
			return result;
		}

		private static Dictionary<string, object> Success()
		{
			Dictionary<string, object> result = new Dictionary<string, object>();
			result.Add("success", true);
			return result;
		}

		private string NewId()
		{
			m_NextId++;
			return m_NextId.ToString(CultureInfo.InvariantCulture);
		}

		private static string Now()
		{
			return DateTime.UtcNow.ToString("yyyy-MM-dd'T'HH:mm:ss'+0000'", CultureInfo.InvariantCulture);
		}

		#endregion
	}
}
