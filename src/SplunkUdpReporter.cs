/*
 * Sends each GameUpdate batch as one UDP datagram of UTF-8 text to a host resolved by DNS in Init,
 * on port 8044. Init must run before Write, because Write uses the endpoint and socket that Init
 * creates. Shutdown closes the socket and sets it to null.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using UnityEngine;

internal class SplunkUdpReporter : AbstractStatisticReporter
{
    private IPEndPoint remoteEndPoint;
    private UdpClient client;

    private static List<WWW> wwwRequests = new List<WWW>();

    public override void Write(GameUpdate gameUpdate)
    {
        string outMessage = gameUpdate.Serialize();
        byte[] sendBytes = Encoding.UTF8.GetBytes(outMessage.ToCharArray());
        try
        {
            // One datagram per batch. Only errors raised locally by the send call reach the catch.
            client.Send(sendBytes, sendBytes.Length, remoteEndPoint);
        }
        catch (Exception e)
        {
            Debug.Log("Failed to flush stats:" + e);
            // Any send failure turns statistics off globally, so every StatisticCollector event
            // method stops queuing after it.
            GlobalSetup.StatisticEnabled = false;
        }
    }

    public override void Init()
    {
        IPHostEntry hostEntry = Dns.GetHostEntry("logger.game.example");
        // Takes the first resolved address. A failed lookup throws out of Init, and
        // StatisticCollector.Init catches it.
        IPAddress connectAddress = hostEntry.AddressList[0];

        remoteEndPoint = new IPEndPoint(connectAddress, 8044);
        client = new UdpClient();
    }

    public override void Shutdown()
    {
        if (client != null)
        {
            client.Close();
            client = null;
        }
    }
}
