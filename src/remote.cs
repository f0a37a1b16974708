/*
 * Declares the remoting contracts: server connect/getFile/disconnect calls and the client's chunk
 * callback.
 */
namespace ClientRemote{

  public interface NotifyRemote
  {
    bool connect(string Name, string port);
    void getFile(string fileName, string Name);
    void disconnect();
  }

  public interface NotifyClientRemote
  {
    void acceptChunk(byte[] chunk);
  }
}
