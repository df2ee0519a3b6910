using System;
using System.Net;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.IO;
using System.Runtime.InteropServices;

namespace MilaLio.Controls
{
	public class MagicPacket
	{
		[ DllImport( "iphlpapi.dll",
		CharSet        = CharSet.Auto,
		ExactSpelling  = true,
		EntryPoint     = "SendARP"
		)]
		private extern static int SendARP(
			int DestIP,
			int SrcIP,
			byte[] pMacAddr,
			ref int PhyAddrLen
			);



		/// <summary>
		/// Ethernet データグラム のブロードキャストアドレスとマジックパケットを送信します
		/// </summary>
		/// <param name="address">送信先となる WOL に対応したクライアントの IP アドレス</param>
		/// <param name="subnetmask">送信先となる WOL に対応したクライアントの サブネットマスク</param>
		/// <param name="physicalAddress">Ethernet データグラム の宛先コンピュータのMACアドレスを表すバイト配列値</param>
		public void SendMagicPacket( string address , string subnetmask ,byte[] physicalAddress )
		{
			SendMagicPacket(	IPAddress.Parse( address ) ,
				IPAddress.Parse( subnetmask ) ,
				physicalAddress
				);
		}

		/// <summary>
		/// Ethernet データグラム のブロードキャストアドレスとマジックパケットを送信します
		/// </summary>
		/// <param name="address">送信先となる WOL に対応したクライアントの IP アドレス</param>
		/// <param name="subnetmask">送信先となる WOL に対応したクライアントの サブネットマスク</param>
		/// <param name="physicalAddress">Ethernet データグラム の宛先コンピュータのMACアドレスを表すバイト配列値</param>
		public void SendMagicPacket( IPAddress address , IPAddress subnetmask ,byte[] physicalAddress )
		{
			// ToUInt32 needs at least four bytes, so these overloads expect IPv4 addresses.
			uint ipAddress    = BitConverter.ToUInt32( address.GetAddressBytes() , 0 );
			uint ipSubnetMask = BitConverter.ToUInt32( subnetmask.GetAddressBytes() , 0 );

			// ブロードキャストアドレスを得る
			uint  broad =  ipAddress | (ipSubnetMask ^ uint.MaxValue);

			// The long constructor writes the bytes back in the same order that ToUInt32 read
			// them.
			SendMagicPacket( new IPAddress( broad ) , physicalAddress );
		}

		/// <summary>
		/// Ethernet データグラム のブロードキャストアドレスとマジックパケットを送信します
		/// </summary>
		/// <param name="physicalAddress">Ethernet データグラム の宛先コンピュータのMACアドレスを表すバイト配列値</param>
		public void SendMagicPacket( byte[] physicalAddress )
		{
			SendMagicPacket( IPAddress.Broadcast ,physicalAddress );
		}

		public void SendMagicPacket( string physicalMac )
		{
			// Expects hyphen-separated hex pairs such as 00-11-22-33-44-55; a part that is not hex
			// makes Convert.ToByte throw.
			string[] macAddr = physicalMac.Split( '-' );
			byte[] physicalAddress = new byte[macAddr.Length];
			for( int i=0 ; i < macAddr.Length ; i++ )
			{
				physicalAddress[i] = Convert.ToByte( macAddr[i] , 16 );
			}

			SendMagicPacket( IPAddress.Broadcast ,physicalAddress );
		}
		/// <summary>
		/// Ethernet データグラム のブロードキャストアドレスとマジックパケットを送信します
		/// </summary>
		public void SendMagicPacket( string broad , byte[] physicalAddress )
		{
			SendMagicPacket( IPAddress.Parse( broad ) , physicalAddress );
		}

		/// <summary>
		/// Ethernet データグラム のブロードキャストアドレスとマジックパケットを送信します
		/// </summary>
		public void SendMagicPacket( IPAddress broad ,byte[] physicalAddress )
		{
			// Magic Packet は 6 * FFH + MACアドレス * 16 のペイロードを送る

			MemoryStream stream = new MemoryStream();
			// For a six-byte address the payload is 6 + 16 * 6 = 102 bytes.
			BinaryWriter writer = new BinaryWriter( stream );

			// 6 * FFH
			for( int i=0 ; i < 6 ; i++ ) writer.Write( (byte)0xff );

			// MAC の書き出し
			for( int i=0 ; i < 16 ; i++ ) writer.Write( physicalAddress );

			// UDP ソケットを生成
			UdpClient client    = new UdpClient();
			client.EnableBroadcast = true;
			// Position equals the stream length here, because the writer only appended. The packet
			// is sent to port 9 (discard) on the broadcast address.
			client.Send( stream.ToArray() , (int)stream.Position  , new IPEndPoint( broad , 9 ) );
		}

		public byte[] getMacAddress( string val)
		{
			IPAddress _addr = IPAddress.Parse(val);
			return getMacAddress(_addr);
		}
		public byte[] getMacAddress( IPAddress addr )
		{
			byte[] macAddr   = new byte[6];
			int    len		  = macAddr.Length;

			// Arp を送り、結果を受け取る（失敗したら null）
			if( SendARP( BitConverter.ToInt32( addr.GetAddressBytes() , 0 ) , 0 , macAddr , ref len ) != 0 ) return null;
			return macAddr;
		}

		public IPAddress[] getAddress( string strHostName )
		{

			return Dns.GetHostEntry( strHostName ).AddressList;

		}

		public void getMacAddress()
		{

			NetworkInterface[] nis = NetworkInterface.GetAllNetworkInterfaces();
			foreach (NetworkInterface ni in nis)
			{
				PhysicalAddress pa = ni.GetPhysicalAddress();

				Console.WriteLine(pa);
			}

		}
	}
}
