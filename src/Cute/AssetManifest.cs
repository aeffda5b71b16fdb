/*
 * Describes one asset bundle entry from a manifest: the full file name is split into name and
 * extension, and the hash, version, category and extra field are stored. Category strings decide
 * whether a bundle is pre-downloaded or belongs to one of the tutorial groups. Versions are
 * compared as 8-digit integers. A version that is not exactly 8 digits or does not parse as an int
 * counts as a development version and is never treated as outdated.
 */
using UnityEngine;

namespace Cute
{

/// <summary>
/// アセットバンドル単位の管理マニフェスト
/// </summary>
public class AssetManifest
{
#region 公開メソッド
	public AssetManifest( string name, string data, string version, string category, string etc )
	{
		// Path.GetExtension keeps the dot, so "chara.unity3d" gives ".unity3d", and the substring
		// below gives "chara". A name without an extension gives "", so name equals filename.
		this.extension = System.IO.Path.GetExtension( name );
		this.name	   = name.Substring( 0, name.Length - this.extension.Length );
		this.filename  = name;
		this.dataHash  = data;
		this.version   = version;				///< クライアントのリソースのバージョン.

		this.category  = category;				///< 種別.
		this.etc       = etc;

	}

#endregion

#region プロパティ
	/// <summary>
	/// ファイル名.
	/// </summary>
	public string filename
	{
		get; private set;
	}

	/// <summary>
	/// 拡張子を除いたファイル名.
	/// </summary>
	public string name
	{
		get; private set;
	}

	/// <summary>
	/// ファイルの拡張子
	/// </summary>
	public string extension
	{
		get; private set;
	}

	public string dataHash
	{
		set; get;
	}

	public string version
	{
		get; private set;
	}

	/// <summary>
	/// 種別(common/tutorial_g1/tutorial_g2/tutorial_g3 など)
	/// </summary>
	public string category
	{
		get; private set;
	}

	public string etc
	{
		get; private set;
	}
    
    public void Dump()
    {
    }
#endregion
    
    public bool IsPreDownload()
    {
        // Pre-download covers "common" plus the three tutorial groups. The comparisons are exact
        // and case-sensitive.
        return category.Equals( "common" ) || category.Equals( "tutorial_g1" ) || category.Equals( "tutorial_g2" ) || category.Equals( "tutorial_g3" );
    }
    
    public bool IsTutorialAsset()
    {
		return category.Equals( "tutorial_g1" ) || category.Equals( "tutorial_g2" ) || category.Equals( "tutorial_g3" );
    }
    
    public bool IsTutorialAssetG1()
    {
		return category.Equals( "tutorial_g1" );
    }
    
    public bool IsTutorialAssetG2()
    {
		return category.Equals( "tutorial_g2" );
    }
    
    public bool IsTutorialAssetG3()
    {
		return category.Equals( "tutorial_g3" );
    }
    
    /// <summary>
    ///開発バージョンか.
    /// </summary>
    public bool IsDevelopmentVersion()
    {
	    int version;
	    // For example, "1234567a" fails to parse and "1234567" has the wrong length, so both count
	    // as development versions.
	    bool res1 = !int.TryParse( this.version, out version );
	    bool res2 = this.version.Length != 8;
	    return res1 || res2;
    }
    
    /// <summary>
    /// 指定したVERと比較して、新しいかチェック.
    /// </summary>
	public bool IsNewVersion( string targetVersion )
	{
	    // Any target that is not 8 characters long counts as newer before the local version is
	    // even checked.
	    if ( targetVersion.Length != 8 )
			return true;
		
	    if ( this.IsDevelopmentVersion() )
		    return false;

		try
		{
			// Eight digits always fit in an int. A target of "12345679" against a local "12345678"
			// returns true, and equal values return false. An 8-character target that is not
			// numeric throws here, is logged, and gives false.
			if ( int.Parse( targetVersion ) > int.Parse( this.version ) )
				return true;
		}
		catch ( System.Exception e ) {
			Debug.LogError( e.Message );
		}
	    return false;
	}
}

} // end of namespace Cute.
