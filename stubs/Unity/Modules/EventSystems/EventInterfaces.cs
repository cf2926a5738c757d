// Stand-in for Unity (UnityEngine.EventSystems): the event handler interfaces (the game's handlers are called directly).
namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler
	{
	}

	public interface IPointerClickHandler : IEventSystemHandler
	{
	}

	public interface IPointerEnterHandler : IEventSystemHandler
	{
	}

	public interface IPointerExitHandler : IEventSystemHandler
	{
	}

	public interface IInitializePotentialDragHandler : IEventSystemHandler
	{
	}

	public interface IBeginDragHandler : IEventSystemHandler
	{
	}

	public interface IDragHandler : IEventSystemHandler
	{
	}

	public interface IEndDragHandler : IEventSystemHandler
	{
	}
}
