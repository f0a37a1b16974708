// Stands in for the client program, which this repository doesn't hold: it publishes
// NotifyClientObj, asks the server for one file and appends each chunk it is sent to another.
using System;
using System.IO;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Http;
using ClientRemote;

namespace ZALMEZO{

  public class NotifyClient : MarshalByRefObject, NotifyClientRemote
  {
    public static string outFile;

    public void acceptChunk(byte[] chunk){
      using(FileStream fs = new FileStream(outFile, FileMode.Append))
        fs.Write(chunk, 0, chunk.Length);
    }
  }

  class client
  {
    static void Main(string[] args)
    {
      NotifyClient.outFile = args[2];
      ChannelServices.RegisterChannel(new HttpChannel(int.Parse(args[0])), false);
      RemotingConfiguration.RegisterWellKnownServiceType(
        typeof(NotifyClient),"NotifyClientObj",WellKnownObjectMode.Singleton);
      NotifyRemote server = (NotifyRemote)Activator.GetObject(
        typeof(NotifyRemote),"http://localhost:8085/NotifyObj");
      server.connect("localhost", args[0]);
      server.getFile(args[1], "localhost");
      server.disconnect();
    }
  }
}
