/*
 * Searches a transform's descendants depth first, testing each child's name before its own
 * children, and returns the first match or null; the starting transform itself is never tested.
 */
using UnityEngine;

public static class TransformExtensions
{
    public static Transform FindChildRecursive( this Transform transform, string searchName )
    {
        for ( int i = 0; i < transform.childCount; ++i )
        {
            Transform child = transform.GetChild( i );

            if ( child.name == searchName )
            {
                return child;
            }

            Transform found = FindChildRecursive( child, searchName );
            if(found != null)
            {
                return found;
            }
        }

        return null;
    }
}
