/// <summary>
/// Holds a name set once in the constructor and exposes it read-only.
/// </summary>
public class BlockingObject {
	private string name = string.Empty;

	public BlockingObject(string objName){
		this.name = objName;
	}

	public string Name{
		get { return this.name; }
	}
}
