/*
 * Resolves an asset path to an object by trying a downloaded bundle file, then Resources, then the
 * same file again, then a child of bundleRoot.
 */
using UnityEngine;

public static class ResourcesBundle
{
	public static GameObject bundleRoot = null;
	
	public static Object Load( string path , System.Type type )
	{
		string[] splitPath = path.Split('/');
		
		string assetName = splitPath[ splitPath.Length - 1 ];
		// Example: "ui/icons/star" becomes "ui_icons_star", used both as the bundle file name and
		// as the child name.
		string assetPath = path.Replace( "/" , "_" );

		Transform child = null;
		Object file = null;

		// Paths containing CharacterElementDatabase try the bundle file before Resources, so a
		// downloaded copy takes precedence.
		if ( path.Contains( "CharacterElementDatabase" ) == true )
		{
			file = CreateFromFile( assetPath );

			if ( file != null ) return file;
		}

		file = Resources.Load( path , type );

		if ( file != null ) return file;

		file = CreateFromFile( assetPath );

		if ( file != null ) return file;
		
		if ( bundleRoot == null ) return null;

		child = bundleRoot.transform.FindChildRecursively( assetPath );
		
		if ( type == typeof( Material ) )
		{
			// Materials ignore the assetPath child and are fetched by name from the component on
			// the child named Material.
			child = bundleRoot.transform.FindChildRecursively( "Material" );
			EzResourcesGetter getter = child.gameObject.GetComponent<EzResourcesGetter>();

			return getter.Getter_Mat( assetPath );
		}

		if ( child == null )
		{
			Debug.LogError( "Empty Assetbundle : " + assetPath );
			return null;
		}
		
		if ( type == typeof( AudioClip ) )
		{
			return child.gameObject.audio.clip;
		}

		return child.gameObject;
	}

	static Object CreateFromFile( string path )
	{
		AssetBundle assetBundle = AssetBundle.CreateFromFile( AssetBundleManager.DocumentsPath + "/" + path );

		if ( assetBundle != null )
		{
			Debug.LogError( "[IMD Create From Asset Bundle File]" );

			Object retObj = assetBundle.mainAsset;

			// Unload(false) releases the bundle but keeps the loaded main asset for the caller.
			assetBundle.Unload( false );
			assetBundle = null;

			return retObj;
		}

		return null;
	}
}
