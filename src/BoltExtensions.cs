/*
 * Static helpers for 2D actors: flipping by scale or rotation, short probes and box overlaps,
 * facing tests, a look-ahead turn check, movement along a transform's axes, and player lookups.
 * Facing is stored in rotation as a 0° or 180° turn about the local up axis. SetLeftRight writes
 * it, GetFacingRight reads it, and the flip and turn checks build on that pair.
 */
using UnityEngine;
static public class BoltExtensions
{
    /// <summary>
    /// Only the sign of local x scale changes and its magnitude is kept, so repeating a call with
    /// the same value has no effect.
    /// </summary>
    public static void SetFlip(bool isRight, Transform toFlip)
    {
        if (isRight)
            toFlip.localScale = new Vector3(Mathf.Abs(toFlip.localScale.x), toFlip.localScale.y, toFlip.localScale.z);
        else
            toFlip.localScale = new Vector3(-Mathf.Abs(toFlip.localScale.x), toFlip.localScale.y, toFlip.localScale.z);
    }

    /// <summary>
    /// Adds 180° about local y, or about x when yAxisIsUsed is false, then wraps each angle into
    /// 0..360; two calls return to the starting orientation.
    /// </summary>
    public static void SetFlipRotate(Transform toFlip, bool yAxisIsUsed)
    {
        if (yAxisIsUsed)
        {
            toFlip.localEulerAngles += new Vector3(0, 180, 0);
            toFlip.localEulerAngles = new Vector3(toFlip.localEulerAngles.x % 360, toFlip.localEulerAngles.y % 360, toFlip.localEulerAngles.z % 360);
        }
        else
        {
            toFlip.localEulerAngles += new Vector3(180, 0, 0);
            toFlip.localEulerAngles = new Vector3(toFlip.localEulerAngles.x % 360, toFlip.localEulerAngles.y % 360, toFlip.localEulerAngles.z % 360);
        }
    }

    public static void DoNoThing()
    {

    }
    /// <summary>
    /// RaycastHit2D converts to true when the 0.05-unit ray down from point hits a collider on the
    /// given layers.
    /// </summary>
    public static bool FloorCheck(Vector2 point, LayerMask layers)
    {
        RaycastHit2D hit = Physics2D.Raycast(point, Vector2.down, .05f, layers);

        return (hit);
    }

    /// <summary>
    /// Probes in world left or right, not along the transform's facing.
    /// </summary>
    public static bool WallCheck(Vector2 point, LayerMask layers, bool isRight)
    {
        RaycastHit2D hit;
        if (isRight)
        {
            hit = Physics2D.Raycast(point, Vector2.right, .05f, layers);
        }
        else
        {
            hit = Physics2D.Raycast(point, Vector2.left, .05f, layers);
        }

        return (hit);
    }

    /// <summary>
    /// position is local to relativeTo, so the box centre moves, rotates and mirrors with it, while
    /// size stays in world units. Only the Map layer counts; DetectPlayer does the same against
    /// Player.
    /// </summary>
    public static bool DetectArea(Vector2 position, Vector2 size, Transform relativeTo)
    {
        Vector2 detectMiddle = relativeTo.TransformPoint(new Vector3(position.x, position.y, 0));

        LayerMask layers = LayerMask.GetMask("Map");
        Collider2D hit = Physics2D.OverlapBox(detectMiddle, size, relativeTo.eulerAngles.z, layers);

        return (hit != null);
    }

    public static bool DetectPlayer(Vector2 position, Vector2 size, Transform relativeTo)
    {
        Vector2 detectMiddle = relativeTo.TransformPoint(new Vector3(position.x, position.y, 0));

        LayerMask layers = LayerMask.GetMask("Player");
        Collider2D hit = Physics2D.OverlapBox(detectMiddle, size, relativeTo.eulerAngles.z, layers);
        return (hit != null);
    }

    public static void DetectAreaGizmo(Vector2 position, Vector2 size, Transform relativeTo, Color color)
    {

        Vector2 detectMiddle = relativeTo.TransformPoint(new Vector3(position.x, position.y, 0));

        // Unlike the tested box, this one scales size by localScale and is drawn axis-aligned.
        Vector2 rescaledSize = Vector2.Scale(size,relativeTo.localScale);
        Gizmos.color = color;
        Gizmos.DrawWireCube(detectMiddle, rescaledSize);
    }

    // Set its left/right?
    public static void SetLeftRight(bool IsRight, Transform toSet)
    {
        // Rebuilds rotation from scratch, with the z rotation taken from GetAngleAroundAxis on
        // toSet.up, so any previous flip is dropped. Facing left then adds 180° about the up
        // vector produced by the first assignment, so the two lines must stay in this order.
        if (IsRight)
        {
            toSet.rotation = Quaternion.AngleAxis(CustomStaticMethods.GetAngleAroundAxis(Vector3.forward, Vector3.up, toSet.up), Vector3.forward);
            toSet.rotation = Quaternion.AngleAxis(0, toSet.up) * Quaternion.AngleAxis(CustomStaticMethods.GetAngleAroundAxis(Vector3.forward, Vector3.up, toSet.up), Vector3.forward);
        }
        else
        {
            toSet.rotation = Quaternion.AngleAxis(CustomStaticMethods.GetAngleAroundAxis(Vector3.forward, Vector3.up, toSet.up), Vector3.forward);
            toSet.rotation = Quaternion.AngleAxis(180, toSet.up) * Quaternion.AngleAxis(CustomStaticMethods.GetAngleAroundAxis(Vector3.forward, Vector3.up, toSet.up), Vector3.forward);
        }
    }

    // Flip its left/right?
    public static void FlipLeftRight(Transform toSet)
    {
        // Equivalent to SetLeftRight(!GetFacingRight(toSet), toSet).
        if (!GetFacingRight(toSet))
        {
            toSet.rotation = Quaternion.AngleAxis(CustomStaticMethods.GetAngleAroundAxis(Vector3.forward, Vector3.up, toSet.up), Vector3.forward);
            toSet.rotation = Quaternion.AngleAxis(0, toSet.up) * Quaternion.AngleAxis(CustomStaticMethods.GetAngleAroundAxis(Vector3.forward, Vector3.up, toSet.up), Vector3.forward);
        }
        else
        {
            toSet.rotation = Quaternion.AngleAxis(CustomStaticMethods.GetAngleAroundAxis(Vector3.forward, Vector3.up, toSet.up), Vector3.forward);
            toSet.rotation = Quaternion.AngleAxis(180, toSet.up) * Quaternion.AngleAxis(CustomStaticMethods.GetAngleAroundAxis(Vector3.forward, Vector3.up, toSet.up), Vector3.forward);
        }
    }

    // check if its `facing` right, taking being upside-down into account
    public static bool GetFacingRight(Transform toGet)
    {
        // Right means angleZ in (-90, 90]; the test is inverted when VectorPointsInDirection says
        // up does not point along world up.
        float angleZ = CustomStaticMethods.GetAngleAroundAxis(toGet.up, Vector3.forward, toGet.forward);
        if (CustomStaticMethods.VectorPointsInDirection(Vector3.up, toGet.up))
        {
            return (angleZ <= 90 && angleZ > -90);
        }
        else
        {
            // is upside down
            return !(angleZ <= 90 && angleZ > -90);

        }
    }

    public static int BoolAsPosOrNeg(bool theBool)
    {
        if (theBool)
        {
            return 1;
        }
        else
        {
            return -1;
        }
    }

    /// <summary>
    /// True only when the current side is blocked (a wall, or no ground) and the other side is
    /// clear. The other side is probed by really flipping the transform, because DetectArea follows
    /// its rotation, and then flipping back, so the object is never left turned. If the current
    /// side is clear, it returns false without flipping.
    /// </summary>
    public static bool AdvancedTurnCheck(Transform relativeTo, Vector2 wallSize, Vector2 wallPoint, Vector2 groundSize, Vector2 groundPoint)
    {
        bool output = false;

        bool hittingWall = DetectArea(wallPoint, wallSize, relativeTo);
        bool groundDetected = DetectArea(groundPoint, groundSize, relativeTo);

        if (hittingWall || !groundDetected)
        {
            SetLeftRight(!GetFacingRight(relativeTo), relativeTo);
            hittingWall = DetectArea(wallPoint, wallSize, relativeTo);
            groundDetected = DetectArea(groundPoint, groundSize, relativeTo);

            if (!hittingWall && groundDetected)
            {
                output = true;
            }
            SetLeftRight(!GetFacingRight(relativeTo), relativeTo);
        }

        return output;
    }

    public static void SetDirection()
    {

    }

    // move along its right by speed, auto delta uses Time.fixedDeltaTime
    public static void MoveForward(float speed, Transform toGet, bool autoDelta)
    {
        // Because facing left is a 180° turn about up, right points the way the object faces; z is
        // zeroed, so depth never changes.
        if (autoDelta)
        {
            toGet.position += Vector3.Scale(toGet.right * speed * Time.fixedDeltaTime, new Vector3(1, 1, 0));
        }
        else
        {
            toGet.position += Vector3.Scale(toGet.right * speed, new Vector3(1, 1, 0));
        }
    }

    // move by movement, auto delta uses Time.fixedDeltaTime
    public static void MoveDirection(Vector2 movement, Transform toGet, bool autoDelta, bool relativeToDirection)
    {
        // With relativeToDirection, TransformDirection rotates movement by the transform without
        // scaling it; otherwise movement is added in world axes.
        float customTime = 1;
        if (autoDelta)
        {
            customTime *= Time.fixedDeltaTime;
        }

        if (relativeToDirection)
        {
            toGet.position += toGet.TransformDirection(movement * customTime);
        }
        else
        {
            toGet.position += (Vector3)movement * customTime;
        }
    }

    /// <summary>
    /// movement is normalized, so only its direction counts and speed sets the distance; a zero
    /// vector stays zero and nothing moves.
    /// </summary>
    public static void MoveDirection(Vector2 movement, float speed, Transform toGet, bool autoDelta, bool relativeToDirection)
    {
        float customTime = 1;
        if (autoDelta)
        {
            customTime *= Time.fixedDeltaTime;
        }

        if (relativeToDirection)
        {
            toGet.position += toGet.TransformDirection(movement.normalized * speed * customTime);
        }
        else
        {
            toGet.position += (Vector3)movement.normalized * speed * customTime;
        }
    }

    /// <summary>
    /// A missing player is logged and gives Vector2.zero, the same value as a player at the origin.
    /// localSpace returns the point in toGet's space, including its scale.
    /// </summary>
    public static Vector2 GetPlayerPosition(bool localSpace, Transform toGet)
    {
        PlayerControllerPrototype plyr = PlayerControllerPrototype.protoPlayer;
        if(plyr == null)
        {
            Debug.Log("PLAYER NULL");
            return Vector2.zero;
        }
        if(localSpace)
        {
            return toGet.InverseTransformPoint(plyr.transform.position);
        }
        else
        {
            return plyr.transform.position;
        }
    }

    /// <summary>
    /// Compares x only, so a player at exactly the same x counts as not faced; protoPlayer is read
    /// without the null check that GetPlayerPosition makes.
    /// </summary>
    public static bool GetFacingPayer(Transform toCheck)
    {
        if ((PlayerControllerPrototype.protoPlayer.transform.position.x > toCheck.position.x && BoltExtensions.GetFacingRight(toCheck)) ||
            (PlayerControllerPrototype.protoPlayer.transform.position.x < toCheck.position.x && !BoltExtensions.GetFacingRight(toCheck)))
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public static void DoSomeThing()
    {

    }
}
