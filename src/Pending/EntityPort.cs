// Placeholder until EntityPort.cs joins the build: EntityDatabase.IStation names EntityPort.Request.
// Delete this file when EntityPort.cs comes off the Compile Remove list.
public class EntityPort
{
    public class Request
    {
    }
}
