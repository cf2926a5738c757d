/// <summary>
/// Contract that requires a Draw method and a ForwardUpdate method on each GUI element.
/// </summary>
public interface WELVANIX_GUIElement {
	void Draw();
	void ForwardUpdate();
}
