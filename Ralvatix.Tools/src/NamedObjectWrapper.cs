using System;

namespace Ralvatix.Tools
{
	/// <summary>
	/// Represents named object wrapper.
	/// </summary>
	public class NamedObjectWrapper: INamed
	{	    
	    private String m_name;

	    /// <summary>
	    /// Initialize new instance of NamedObjectWrapper.
	    /// </summary>
	    /// <param name="name">Object name.</param>
	    public NamedObjectWrapper(String name)
	    {
	        // Any name is accepted, including null, and stored as given.
	        m_name = name;
	    }

	    /// <summary>
	    /// Gets the object name.
	    /// </summary>
	    /// <value>The object name.</value>
	    public String Name
	    {
	        get { return m_name; }
	        set { m_name = value; }
	    }

	    /// <summary>
	    /// Gets the object full name.
	    /// </summary>
	    /// <value>The object full name.</value>
	    public string FullName
	    {
	        // FullName is the same value as Name, so renaming through Name changes both.
	        get { return m_name; }
	    }

	    /// <summary>
	    /// Gets a value indicating whether this object name is visible or not.
	    /// </summary>
	    /// <value>
	    /// true if this object name is visible; otherwise, false.
	    /// </value>
	    public bool IsVisibleName
	    {
	        // The name is always reported as visible.
	        get { return true; }
	    }
	}
}
