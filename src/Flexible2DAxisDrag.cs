/*
 * Picks up an object under the pointer and moves it along two selectable world axes: vertical
 * mouse motion or joystick z drives mouseAxis, and the keys or joystick x drive keyAxis. Update
 * either drags the held object or, when none is held, handles hover and click. StartDrag saves and
 * disables the object's Rigidbody physics and ReleaseObject restores it, so the two must stay
 * paired. Listeners get OnHolded and OnDropped with the object's ITipGiver, and an attached
 * ScrewController is rotated while dragged and asked to place itself on release.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class Flexible2DAxisDrag : MonoBehaviour
{
    [Header("General")]
    public LayerMask interactableLayer;
    Camera cam;
    [Header("Cant Interact")]
    [SerializeField] GameObject[] CantInteract;

    [Header("Axis Mapping")]
    [Tooltip("Fare ile kontrol edilecek eksen")]
    public Axis mouseAxis = Axis.X;
    [Tooltip("Klavye ile kontrol edilecek eksen")]
    public Axis keyAxis = Axis.Z;

    [Header("Mouse (vertical) settings")]
    [Tooltip("Fare yukarı/aşağı piksel farkı çarpanı")]
    public float verticalSpeed = 0.02f;
    public bool invertMouse = false;
    public bool LockMouseAxis = false;

    [Header("Keyboard (horizontal) settings")]
    public KeyCode negativeKey = KeyCode.A;
    public KeyCode positiveKey = KeyCode.D;
    [Tooltip("Klavye ile hareketin hızı (birim / saniye)")]
    public float horizontalSpeed = 2f;
    [Tooltip("Mobilde Joystick ile hareket hızı çarpanı")]
    public float mobileSpeedMultiplier = 5f;

    VirtualJoystick mobileJoystick;

    public bool LockKeyAxis = false;
    [Header("Optional limits")]
    public bool useLimits = false;
    public Vector3 minLimits = new Vector3(-10, 0, -10);
    public Vector3 maxLimits = new Vector3(10, 5, 10);

    // --- runtime state ---
    [SerializeField] GameObject draggedObject;
    Rigidbody draggedRb;
    /// <summary>
    /// Saved on grab so that release can restore the exact physics settings the object had.
    /// </summary>
    bool originalKinematic;
    bool originalUseGravity;
    Vector3 initialPosition;
    /// <summary>
    /// Lets the mobile auto-release tell a joystick that has not been touched yet from one that was
    /// let go.
    /// </summary>
    bool hasJoystickMovedSinceGrab = false;
    ScrewController currentScrewHandler;

    [Header("Physics / original behavior")]
    public float zMoveSpeed = 2f;

    // Store last mouse position for drag delta detection
    Vector3 lastMousePos;

    public UnityEvent<ITipGiver> OnHolded;
    public UnityEvent<ITipGiver> OnDropped;
    private bool isMobile;

    public enum Axis { X, Y, Z }

    void Awake()
    {
        cam = Camera.main;
    }
    private void Start()
    {
        if (GameManager.Instance != null)
        {
            mobileJoystick = GameManager.Instance.MovementJoystick;
        }
        var mobileControlsPref = PlayerPrefs.GetInt("UsingMobileControls", 0);

        // Drag input is chosen from this saved preference, while the UI check in
        // HandleHoverAndClick reads GameManager instead.
        isMobile = (mobileControlsPref == 1);
    }

    void Update()
    {
        if (draggedObject != null)
        {
            DragWithSelectedAxes(isMobile);

            // Mobil cihazlarda joystick bırakıldığında objeyi otomatik bırak
            if (isMobile)
            {
                HandleMobileAutoRelease();
            }         
            // PC'de sol tuşu bıraktığında objeyi bırak
            if (Input.GetMouseButtonUp(0) && !isMobile)
            {
                ReleaseObject();
            }
        }
        else
        {
            HandleHoverAndClick();
        }
    }

    void HandleMobileAutoRelease()
    {
        // Joystick hareket etti mi?
        if (mobileJoystick.inputVector != Vector3.zero)
        {
            hasJoystickMovedSinceGrab = true;
        }
        // Eğer hareket ettiyse ve şu anda pasif ise bırak
        if (hasJoystickMovedSinceGrab && mobileJoystick.inputVector == Vector3.zero)
        {
            // An object grabbed without ever moving the stick therefore stays held.
            ReleaseObject();
        }
    }

    void HandleHoverAndClick()
    {

        if (EventSystem.current != null)
        {
            // On mobile, the first touch's finger ID is tested as well as the default pointer, so
            // a touch on UI does not also pick objects.
            if (GameManager.Instance.isCurrentSystemisMobile)
            {
                // dokunmatik giriş var mı?
                if (Input.touchCount > 0)
                {
                    int fingerID = Input.GetTouch(0).fingerId;
                    if (EventSystem.current.IsPointerOverGameObject(fingerID))
                        return;
                }

                // genel UI check
                if (EventSystem.current.IsPointerOverGameObject())
                    return;
            }
            else
            {
                // PC / direk mouse
                if (EventSystem.current.IsPointerOverGameObject())
                    return;
            }
        }
        Ray ray = cam.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;

        if (Physics.Raycast(ray, out hit, Mathf.Infinity, interactableLayer))
        {
            IInteractable interactable = hit.collider.GetComponent<IInteractable>();
            ITipGiver tip = hit.collider.GetComponent<ITipGiver>();

            if (interactable != null)
            {
                // The prompt is refreshed every frame the pointer rests on the object.
                UIController.Instance.ShowMessage(interactable.GetInteractionText());
                if (Input.GetMouseButtonDown(0))
                {
                    interactable.InteractAction(this.gameObject);
                    // InteractAction has already run, so objects listed in CantInteract get their
                    // action but are not dragged.
                    foreach (var item in CantInteract)
                    {
                        if (item == hit.collider.gameObject)
                        {
                            return;
                        }
                    }
                    StartDrag(hit.collider.gameObject);

                }
            }
            else if(tip != null)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    StartDrag(hit.collider.gameObject); // Make the oobject draggable
                    tip.CancelTip();
                }
                    
            }
        }
    }

    void StartDrag(GameObject obj)
    {
        draggedObject = obj;
        initialPosition = obj.transform.position;
        // Resetting the stored mouse position makes the first drag frame's delta zero instead of a
        // jump.
        lastMousePos = Input.mousePosition;
        hasJoystickMovedSinceGrab = false;

        draggedRb = obj.GetComponent<Rigidbody>();

        if (draggedRb != null)
        {
            originalKinematic = draggedRb.isKinematic;
            originalUseGravity = draggedRb.useGravity;
            // Kinematic with gravity off keeps physics from fighting the positions written each
            // frame.
            draggedRb.isKinematic = true;
            draggedRb.useGravity = false;
        }

        currentScrewHandler = draggedObject.GetComponent<ScrewController>();

        if(draggedObject.TryGetComponent<ITipGiver>(out ITipGiver giver))
        {
            OnHolded?.Invoke(giver);    
        }
    }

    void DragWithSelectedAxes(bool isMobile)
    {
        if (draggedObject == null) return;

        // On mobile the vertical delta is per frame: full stick with the defaults gives 0.02 × 5 =
        // 0.1 units each frame, while horizontal input is in units per second.
        Vector3 pos = draggedObject.transform.position;

        float deltaVertical = 0f;   // Dikey (mouse) kayması
        float deltaHorizontal = 0f; // Yatay (klavye) kayması

        // ---- Mouse dikey hareket ----
        if (isMobile)
        {
            // Mobil: joystick dikey z -> deltaVertical (mouseAxis eksenine uygulanır)
            deltaVertical = mobileJoystick.inputVector.z * verticalSpeed * mobileSpeedMultiplier;
            
            // Mobil: joystick yatay x -> deltaHorizontal (keyAxis eksenine uygulanır)
            deltaHorizontal = mobileJoystick.inputVector.x * horizontalSpeed * Time.deltaTime;
        }
        else
        {
            // The mouse delta is raw pixels per frame and is not time-scaled: moving up 50 pixels
            // with verticalSpeed 0.02 shifts the object 1 unit.
            float deltaY = Input.mousePosition.y - lastMousePos.y;
            lastMousePos = Input.mousePosition;

            if (invertMouse) deltaY = -deltaY;
            deltaVertical = deltaY * verticalSpeed;

            // ---- Klavye yatay hareket ----
            if (Input.GetKey(negativeKey)) deltaHorizontal -= horizontalSpeed * Time.deltaTime;
            if (Input.GetKey(positiveKey)) deltaHorizontal += horizontalSpeed * Time.deltaTime;
        }

        // ---- Seçtiğimiz eksenlere uygula ----
        if(!LockMouseAxis)
            pos = ApplyDeltaToAxis(pos, mouseAxis, deltaVertical);  

        // If keyAxis equals mouseAxis, both deltas add up on that one axis.
        if(!LockKeyAxis)
            pos = ApplyDeltaToAxis(pos, keyAxis, deltaHorizontal);



        // ---- Limit kontrolü ----
        if (useLimits)
        {
            // Limits clamp the world position per component after both axes are applied.
            pos.x = Mathf.Clamp(pos.x, minLimits.x, maxLimits.x);
            pos.y = Mathf.Clamp(pos.y, minLimits.y, maxLimits.y);
            pos.z = Mathf.Clamp(pos.z, minLimits.z, maxLimits.z);
        }

        draggedObject.transform.position = pos;

        // ---- Vida için örnek ----
        if (currentScrewHandler != null)
        {
            // Runs after the new position is set, so the screw aligns with where it now is.
            currentScrewHandler.MatchRotationWithProximit();
        }
    }

    Vector3 ApplyDeltaToAxis(Vector3 original, Axis axis, float delta)
    {
        // Vector3 is a value type, so the caller must assign the returned vector.
        Vector3 pos = original;
        switch (axis)
        {
            case Axis.X: pos.x += delta; break;
            case Axis.Y: pos.y += delta; break;
            case Axis.Z: pos.z += delta; break;
        }
        return pos;
    }

    void ReleaseObject()
    {
        if (draggedObject == null) return;

        if (draggedObject.TryGetComponent<ITipGiver>(out ITipGiver giver))
        {
            // Drop listeners fire while draggedObject is still set and its Rigidbody is still
            // kinematic.
            OnDropped?.Invoke(giver);
        }

        if (currentScrewHandler != null)
        {
            // The screw tries to place itself before its Rigidbody settings are restored.
            currentScrewHandler.TryPlaceScrew();
            currentScrewHandler = null;
        }

        if (draggedRb != null)
        {
            draggedRb.isKinematic = originalKinematic;
            draggedRb.useGravity = originalUseGravity;
        }

        draggedObject = null;
        hasJoystickMovedSinceGrab = false;
    }

    public bool WeHaveDraggerObject()
    {
        // Other scripts can use this to tell whether a drag is in progress.
        return draggedObject != null;
    }
  
}
