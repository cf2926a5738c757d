/// <summary>
/// Lets implementing types supply a name string for use as a list element.
/// </summary>
public interface IGenericListElement {
	string GetListElemName();
}
