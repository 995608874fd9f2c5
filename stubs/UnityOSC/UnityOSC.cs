// Stand-in for the UnityOSC plug-in: OSC 1.0 messages (int32, float32, string) over UDP between named clients and servers.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityOSC;

// Global, as VCreate names it without using UnityOSC; the rest is in namespace UnityOSC.
public class OSCHandler {
	public static readonly OSCHandler Instance = new OSCHandler();
	public Dictionary<string, ServerLog> Servers = new Dictionary<string, ServerLog>();
	Dictionary<string, KeyValuePair<string, int>> clients = new Dictionary<string, KeyValuePair<string, int>>();
	UdpClient sender = new UdpClient();

	// Clients "Arduino" and "SuperCollider" and the server that OscControlNew drains; a second Init starts afresh.
	public void Init() {
		foreach (ServerLog log in Servers.Values) log.server.Close();
		Servers.Clear();
		clients["Arduino"] = new KeyValuePair<string, int>(Settings.oscHost, Settings.oscArduinoPort);
		clients["SuperCollider"] = new KeyValuePair<string, int>(Settings.oscHost, Settings.oscPort);
		Servers["Game"] = new ServerLog { server = new OSCServer(Settings.oscPort) };
	}

	public void SendMessageToClient<T>(string clientId, string address, T value) {
		SendMessageToClient<T>(clientId, address, new List<T> { value });
	}

	public void SendMessageToClient<T>(string clientId, string address, List<T> values) {
		KeyValuePair<string, int> client;
		if (!clients.TryGetValue(clientId, out client)) { Debug.LogError("OSC: no client " + clientId); return; }
		OSCMessage message = new OSCMessage(address);
		foreach (T value in values) message.Data.Add(value);
		byte[] bytes = message.Pack();
		sender.Send(bytes, bytes.Length, client.Key, client.Value);
	}
}

namespace UnityOSC {
	public class ServerLog {
		public OSCServer server;
	}

	// Listens on a UDP port; a receive thread queues the decoded messages.
	public class OSCServer {
		UdpClient udp;
		ConcurrentQueue<OSCPacket> queue = new ConcurrentQueue<OSCPacket>();

		public OSCServer(int port) {
			udp = new UdpClient(port);
			new Thread(Receive) { IsBackground = true }.Start();
		}

		void Receive() {
			IPEndPoint remote = new IPEndPoint(IPAddress.Any, 0);
			while (true) {
				byte[] bytes;
				try { bytes = udp.Receive(ref remote); } catch (Exception) { return; }
				try { queue.Enqueue(OSCPacket.Unpack(bytes)); } catch (Exception) {}
			}
		}

		public OSCPacket getNextPacket() {
			OSCPacket packet;
			return queue.TryDequeue(out packet) ? packet : null;
		}

		public void Close() { udp.Close(); }
	}

	public class OSCPacket {
		public string Address;
		public List<object> Data = new List<object>();

		// Address, type tags, then the arguments: int32 'i' and float32 'f' big-endian, string 's' null-terminated, all padded to 4 bytes.
		public byte[] Pack() {
			List<byte> bytes = new List<byte>();
			StringBuilder tags = new StringBuilder(",");
			List<byte> args = new List<byte>();
			foreach (object value in Data) {
				if (value is int) { tags.Append('i'); args.AddRange(BigEndian(BitConverter.GetBytes((int)value))); }
				else if (value is float) { tags.Append('f'); args.AddRange(BigEndian(BitConverter.GetBytes((float)value))); }
				else { tags.Append('s'); args.AddRange(PackString(value.ToString())); }
			}
			bytes.AddRange(PackString(Address));
			bytes.AddRange(PackString(tags.ToString()));
			bytes.AddRange(args);
			return bytes.ToArray();
		}

		public static OSCPacket Unpack(byte[] bytes) {
			int pos = 0;
			OSCPacket packet = new OSCMessage(ReadString(bytes, ref pos));
			string tags = ReadString(bytes, ref pos);
			for (int i = 1; i < tags.Length; i++) {
				if (tags[i] == 's') { packet.Data.Add(ReadString(bytes, ref pos)); continue; }
				byte[] word = BigEndian(new byte[] { bytes[pos], bytes[pos + 1], bytes[pos + 2], bytes[pos + 3] });
				pos += 4;
				if (tags[i] == 'i') packet.Data.Add(BitConverter.ToInt32(word, 0));
				else if (tags[i] == 'f') packet.Data.Add(BitConverter.ToSingle(word, 0));
				else throw new FormatException("OSC type tag " + tags[i]);
			}
			return packet;
		}

		static byte[] BigEndian(byte[] word) {
			if (BitConverter.IsLittleEndian) Array.Reverse(word);
			return word;
		}

		static byte[] PackString(string s) {
			byte[] text = Encoding.UTF8.GetBytes(s);
			byte[] padded = new byte[(text.Length / 4 + 1) * 4];
			text.CopyTo(padded, 0);
			return padded;
		}

		static string ReadString(byte[] bytes, ref int pos) {
			int end = Array.IndexOf(bytes, (byte)0, pos);
			string s = Encoding.UTF8.GetString(bytes, pos, end - pos);
			pos = (end / 4 + 1) * 4;
			return s;
		}
	}

	public class OSCMessage : OSCPacket {
		public OSCMessage(string address) { Address = address; }
	}
}
