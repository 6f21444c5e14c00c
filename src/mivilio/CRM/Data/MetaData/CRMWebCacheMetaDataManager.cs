/*
 * Wraps another ICRMMetaDataManager and caches its property and datatype lookups in Hashtables
 * kept in the ASP.NET application cache under fixed keys, so every instance built on that cache
 * shares them. Reads check the shared table first, fall back to the wrapped manager on a miss and
 * store what it returns. Property writes go to the wrapped manager first and then evict that key,
 * so the next lookup reloads it. After FindDatatypes has run, the full collection stored under
 * "alldatatypes" replaces the per-key datatype entries.
 */
using System;
using System.Security;
using System.Web;
using System.Web.Caching;
using System.Collections;

using mivilio.CRM.Data;
using mivilio.CRM.Data.MetaData;
using mivilio.CRM.Data.MetaData.Datatype;
using mivilio.CRM.Data.MetaData.Collections;

namespace mivilio.CRM.Data.MetaData
{
	internal class CRMWebCacheMetaDataManager: ICRMMetaDataManager, ICRMPropertyManager, ICRMDatatypeManager, ICRMTypeManager
	{
		private ICRMMetaDataManager impl = null;
		private Hashtable cache = null;
		private Hashtable datatypesCache = null;
		private HttpContext  c = null;
		private Hashtable flagsCache = null;

		/// <summary>
		/// Creates a new instance and stores the shared property cache in the web cache if not already there
		/// </summary>
		internal CRMWebCacheMetaDataManager(HttpContext c, ICRMMetaDataManager f)
		{
			if(f == null)
				throw new ArgumentNullException();

			if(c == null)
				throw new ArgumentNullException("no http context found");
						
			this.impl = f;

			// The table is read once without a lock, then read again after locking the context,
			// and inserted only if still absent; NotRemovable with no expiration keeps it for the
			// application's lifetime.
			Hashtable propertyCache = c.Cache.Get("alsalix.properties") as Hashtable;
			if (propertyCache == null)
			{
				lock (c)
				{
					propertyCache = c.Cache.Get("alsalix.properties") as Hashtable;
					if (propertyCache == null)
					{
						propertyCache = new Hashtable();
						c.Cache.Insert("alsalix.properties", propertyCache, null, System.Web.Caching.Cache.NoAbsoluteExpiration, System.Web.Caching.Cache.NoSlidingExpiration, System.Web.Caching.CacheItemPriority.NotRemovable, null);
					}
				}
			}

			this.cache = propertyCache;
			this.c = c;
		}
		
		private Hashtable PropertyCache
		{
			get { return this.cache; }
		}
		
 		private Hashtable FlagsCache
		{
			get 
			{
				// The shared table is resolved once per instance and kept in the field, so later
				// reads skip the cache lookup.
				if(flagsCache == null)
				{
					Hashtable flags = c.Cache.Get("alsalix.flags") as Hashtable; 
					if (flags == null) 
					{ 
						lock (c) 
						{ 
							flags = c.Cache.Get("alsalix.flags") as Hashtable; 
							if (flags == null) 
							{ 
								flags = new Hashtable(); 
								c.Cache.Insert("alsalix.flags", flags, null, System.Web.Caching.Cache.NoAbsoluteExpiration, System.Web.Caching.Cache.NoSlidingExpiration, System.Web.Caching.CacheItemPriority.NotRemovable, null); 
							} 
						} 
					} 
					flagsCache = flags;
				}
				return flagsCache;
			}
		}
		
		private Hashtable DatatypesCache
		{
			get 
			{
				if(datatypesCache == null)
				{
					Hashtable dt = c.Cache.Get("alsalix.datatypes") as Hashtable;
					if (dt == null)
					{
						lock (c)
						{
							dt = c.Cache.Get("alsalix.datatypes") as Hashtable;
							if (dt == null)
							{
								dt = new Hashtable();
								c.Cache.Insert("alsalix.datatypes", dt, null, System.Web.Caching.Cache.NoAbsoluteExpiration, System.Web.Caching.Cache.NoSlidingExpiration, System.Web.Caching.CacheItemPriority.NotRemovable, null);
							}
						}
					}
					datatypesCache = dt;
				}
				return datatypesCache;
			}
		}

		public CRMProperty FindProperty(string key)
		{
			object prop = this.PropertyCache[key];
			
			// A cached entry that is not a CRMProperty counts as a miss. The result is stored
			// under prp.Key, which can differ from the requested key, and callers get Copy()
			// rather than the cached object.
			if(prop == null || prop is CRMProperty == false)
			{
				CRMProperty prp =  impl.FindProperty(key);
				if(prp == null)
					return null;
				
				lock (this.PropertyCache)
					this.PropertyCache[prp.Key] = prp;

				prop = prp;
			}
			return ((prop as CRMProperty).Copy() as CRMProperty);
		}

		public  CRMPropertyCollection FindProperties(string type)
		{
			// Passes straight through with no caching.
			return impl.FindProperties( type );
		}

		public CRMProperty CreatePropertyDefinition()
		{
			throw new InvalidOperationException();
		}

		public CRMDatatype FindDatatype(string key)
		{
			// A null or empty key returns null without touching either cache or the wrapped
			// manager.
			if(key == null || key.Length == 0)
				return null;
			
			object d = null;
			// Once the full collection is cached, only it is consulted, and a key missing from it
			// yields null without asking the wrapped manager.
			if(this.DatatypesCache.ContainsKey("alldatatypes"))
			{
				CRMDatatypeCollection dts = this.DatatypesCache["alldatatypes"] as CRMDatatypeCollection;
				d = dts[key] as CRMDatatype;
			}
			else
			{				
				d = DatatypesCache[key];	
				if(d == null)
				{
					d = impl.FindDatatype( key );
					if(d != null)
						lock (DatatypesCache)
							DatatypesCache[key] = d;
				}
			}	

			if(d != null)
				return d as CRMDatatype;

			return null;
		}

		public CRMDatatypeCollection FindDatatypes()
		{
			if(this.DatatypesCache.ContainsKey("alldatatypes"))
				return this.DatatypesCache["alldatatypes"] as CRMDatatypeCollection;

			CRMDatatypeCollection c = impl.FindDatatypes();
			
			lock (this.DatatypesCache)
			{
				// Clearing drops the per-key entries so that only the full collection remains.
				this.DatatypesCache.Clear();
				this.DatatypesCache["alldatatypes"] = c;
			}

			return c;
		}

		public CRMTypeCollection FindTypes()
		{
			return impl.FindTypes();
		}


		public void CreateProperty(CRMProperty definition, string[] assignments )
		{
			// The entry is evicted only after the wrapped call returns; if that call throws, the
			// cached copy stays.
			impl.CreateProperty( definition, assignments);
			this.PropertyCache.Remove(definition.Key);
		}

		public void DeleteProperty( string key, bool updateInstances )
		{
			impl.DeleteProperty(key, updateInstances);
			// Eviction makes a later FindProperty ask the wrapped manager again, which returns
			// null once the property is gone.
			this.PropertyCache.Remove(key);
		}
	}
}
