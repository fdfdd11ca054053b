/*
 * Holds one ad choice: a provider name, an ad unit id, a show rate and a parameter map, all set by
 * the constructor and exposed only through getters.
 */
using System.Collections.Generic;
using UnityEngine;

class AdDirective
{
	protected string _provider;
	protected string _adunitId;
	protected float _rate;
	protected Dictionary<string, object> _param;

	public AdDirective(string providerName, string adunit, float showrate, Dictionary<string,object> param)
	{
		_provider = providerName;
		_adunitId = adunit;
		_rate = showrate;
		_param = param;
	}

	public string provider
	{
		get {
			return _provider;
		}
	}

	public string adunitId
	{
		get {
			return _adunitId;
		}
	}

	public float rate
	{
		get {
			return _rate;
		}
	}

	public Dictionary<string,object> param
	{
		get {
			return _param;
		}
	}
}
