/*
 * Runs a console server that exposes one shared CompServer object over HTTP remoting so that
 * clients can register a callback and have files streamed back to them. A client first calls
 * connect, which builds a proxy to the client's own NotifyClientObj endpoint and stores it in
 * clientTable under the client's name. It then calls getFile with that same name, and the file is
 * pushed to that proxy in 512-byte pieces. As a Singleton, every caller shares the fields.
 */
using System;
using System.IO;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Http;
using System.Collections;
using ClientRemote;

namespace ZALMEZO{
  
  class server
  {
    static private void title(string title)
    {
      // The rule is two characters wider than the text, plus a two-space indent, e.g. a
      // 3-character title gives "  =====".
      string line = new string('=', title.Length + 2);
      line = "  " + line;
      Console.WriteLine("\n");
      Console.WriteLine(line);
      Console.WriteLine( "   "+ title);
      Console.WriteLine(line);
      Console.WriteLine('\n');
    }

    static void Main(string[] args)
    {
      title("Directory Upadate Notification Server");

      // Clients reach the object at port 8085 under the URI "NotifyObj".
      HttpChannel chan =  new HttpChannel(8085);
      ChannelServices.RegisterChannel(chan);
      RemotingConfiguration.RegisterWellKnownServiceType(
        typeof(CompServer),"NotifyObj",WellKnownObjectMode.Singleton);

      Console.WriteLine("\n  Hit <enter> to exit...");
      Console.ReadLine();
    }
  }

  public class CompServer : MarshalByRefObject, NotifyRemote
  {
    ClientRemote.NotifyClientRemote Client;
    string machineName;
    string portNumber;
    Hashtable clientTable = new Hashtable();
    public CompServer(){}

    public bool connect(string Name, string port){
      portNumber = port;
      Console.WriteLine(machineName);
      try{
        machineName = Name;
        string clientUrl = "http://"+machineName+":"+portNumber+"/NotifyClientObj";
        Client = (ClientRemote.NotifyClientRemote)Activator.GetObject(
          typeof(ClientRemote.NotifyClientRemote),clientUrl);
        // The proxy is stored under the caller's name, and getFile later looks it up by that name.
        clientTable[Name] = Client;
        if(Client == null)
          Console.WriteLine("can't activate object");
        Console.WriteLine("Monitoring Server on Server Side");
      }
      catch(Exception ex){
        Console.WriteLine(ex.ToString());
        Console.WriteLine("  Error in Connection to client");
        this.disconnect();
        return false;
      }
      return Client != null;
    }

    public void getFile(string fileName, string Name){
      byte[] RcvdBytes; 
      int n = 0;
      try{ 
        // Only paths that resolve inside the current directory are served; others throw into the
        // catch below.
        if(!Path.GetFullPath(fileName).StartsWith(Environment.CurrentDirectory + Path.DirectorySeparatorChar))
          throw new UnauthorizedAccessException(fileName + " is outside the server's folder");
        using(FileStream fs = File.OpenRead(fileName))
        if(fs.CanSeek){ 
          // For example, a 1200-byte file gives n = 0, 1, 2, reading 512, 512 and 176 bytes, and
          // the loop ends at 1536 ≥ 1200.
          while((fs.Length > (n*512))){
            
            RcvdBytes= new byte[512]; 
            fs.Seek(n*512, System.IO.SeekOrigin.Begin); 
            int rc = fs.Read(RcvdBytes, 0, 512);
            n++;
            if(rc >= 0){
              // The final short chunk is trimmed so that the client receives only the bytes
              // actually read.
              if(rc < 512)
                Array.Resize(ref RcvdBytes, rc);
              ((ClientRemote.NotifyClientRemote)clientTable[Name]).acceptChunk(RcvdBytes);
            }
          }
          Console.WriteLine("File successfully sent");
        } 
      }
      catch(Exception ex){ 
       Console.WriteLine(ex.Message); 
       Console.WriteLine(ex.ToString()); 
      } 
    }

    public void disconnect()
    {
      Console.WriteLine("Server stopped monitoring because client on "+machineName+" disconnected" );
      Console.WriteLine("Hit <enter> to exit");
    }
  }
}
