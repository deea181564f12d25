/*
 * Central component of an interactable object. In Awake it caches the rigidbody, the named child
 * colliders, the View object, the touch detector and any optional behaviour components, and other
 * scripts reach them through its properties. It also keeps a busy flag that other components set
 * and read. It can move a view hierarchy to layer 31 and back to the view layer recorded in Awake.
 */
using CalviLioKit;
using UnityEngine;
using UnityEngine.EventSystems;

public class Interactable : MonoBehaviour
{
	public Rigidbody			rigidbody				{ get; private set; }

	public Collider				surfaceCollider			{ get; private set; }
	public Collider				betweenInteractablesCollider { get; private set; }
    public BetweenInteractablesTrigger betweenInteractablesTrigger   { get; private set; }

	public GameObject			view					{ get; private set; }

	public Collider2D			touchDetector			{ get; private set; }
	public InteractableDragAndDrop	dragAndDrop			{ get; private set; }

	public InteractableType		InteractableType;

	public InteractableCluster	cluster					{ get; private set; }
	public InteractableWearable	wearable				{ get; private set; }
	public InteractableStorable	storable				{ get; private set; }
	public InteractableDisposable disposable			{ get; private set; }
	public InteractableWithCharacter interactableWithCharacter { get; private set; }
	public InteractableEdible	edible					{ get; private set; }
	public InteractableDrinkable	drinkable				{ get; private set; }
	public InteractableServing serving					{ get; private set; }
	public InteractableCollectable collectable 			{ get; private set; }

	public Character character { get; private set; }
    public bool useGravityOnStart { get; private set; }

	private bool			isBusy = false;
	private int				oldLayer				= default(int);

	public void SetBusy (bool isBusy)
    {
		this.isBusy = isBusy;
    }

	public bool GetBusy()
    {
		return isBusy;
    }

	/// <summary>
	/// Recurses depth first. A child that has its own Interactable is not relayered itself; only
	/// its view subtree changes, through this same method.
	/// </summary>
	public void SetViewLayerOnTop (GameObject root)
    {
		root.layer = 31;
		for (int i = 0; i < root.transform.childCount; i++)
        {
			Interactable childInteractable = root.transform.GetChild(i).GetComponent<Interactable>();
			if (childInteractable != null)
				SetViewLayerOnTop (childInteractable.view);
			else
            {
				root.transform.GetChild(i).gameObject.layer = 31;
				SetViewLayerOnTop(root.transform.GetChild(i).gameObject);
			}
        }
    }

	/// <summary>
	/// A nested interactable is restored through its own method, so it returns to the layer that it
	/// recorded itself.
	/// </summary>
	public void SetViewLayerOriginal(GameObject root)
	{
		root.layer = oldLayer;
		for (int i = 0; i < root.transform.childCount; i++)
		{
			Interactable childInteractable = root.transform.GetChild(i).GetComponent<Interactable>();
			if (childInteractable != null)
				childInteractable.SetViewLayerOriginal(childInteractable.view);
			else
			{
				root.transform.GetChild(i).gameObject.layer = oldLayer;
				SetViewLayerOriginal(root.transform.GetChild(i).gameObject);
			}
		}
	}

	void Awake ()
	{
		rigidbody				= GetComponent<Rigidbody> ();

		// Transform.Find needs children with these exact names; if one is missing, Find returns
		// null and the GetComponent call throws here.
		surfaceCollider			= transform.Find ("SurfaceCollider").GetComponent<Collider> ();
		betweenInteractablesCollider	= transform.Find ("BetweenInteractablesCollider").GetComponent<Collider> ();
        betweenInteractablesTrigger		= transform.Find ("BetweenInteractablesTrigger").GetComponent<BetweenInteractablesTrigger> ();

		view					= transform.Find ("View").gameObject;

		// The detector is fetched as a BoxCollider2D, so a 2D collider of another shape comes back
		// null.
		touchDetector			= transform.Find ("TouchDetector").GetComponent<BoxCollider2D> ();

		// Optional components; each one stays null when it is not attached.
		cluster					= GetComponent<InteractableCluster> ();
		wearable				= GetComponent<InteractableWearable> ();
		storable				= GetComponent<InteractableStorable> ();
		disposable				= GetComponent<InteractableDisposable> ();
		interactableWithCharacter = GetComponent<InteractableWithCharacter> ();
		edible					= GetComponent<InteractableEdible> ();
		drinkable				= GetComponent<InteractableDrinkable> ();
		serving					= GetComponent<InteractableServing> ();
		character				= GetComponent<Character> ();
		collectable				= GetComponent<InteractableCollectable> ();

		dragAndDrop				= touchDetector.GetComponent<InteractableDragAndDrop>();

		// Recorded once, so SetViewLayerOriginal always returns to the view's layer as it was in
		// Awake.
		oldLayer				= view.layer;
    }

    private void Start ()
    {
		// Read in Start, after every Awake in the scene has run, so any gravity setting made
		// during Awake is the value recorded.
		useGravityOnStart		= rigidbody.useGravity;
    }
}
