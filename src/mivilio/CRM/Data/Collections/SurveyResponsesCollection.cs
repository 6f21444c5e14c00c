/*
 * Turns a list of response identifiers into SurveyResponse objects, building each one only when
 * the indexer first asks for it and keeping it in its member slot for later reads. When the
 * collection was built with a survey, every response returned is linked to that survey; Current
 * reads through the same indexer.
 */
using System;
using System.Collections;
using mivilio.CRM.Security;
using mivilio.CRM.Data;

namespace mivilio.CRM.Data.Collections
{
	/// <summary>
	/// Summary description for SurveyResponsesCollection.
	/// </summary>
	public class SurveyResponsesCollection : BaseCollection
	{
		protected Survey _survey;
		internal SurveyResponsesCollection(ICRMUser user, ArrayList UIDs)
			: base(user, UIDs)
		{
		}
		internal SurveyResponsesCollection(ICRMUser user, ArrayList UIDs, Survey survey)
			: this(user, UIDs)
		{
			// Null is refused here, so _survey stays null only when the two-argument constructor
			// was used.
			if (survey == null) throw new System.Data.NoNullAllowedException("You should provide a valid survey object!");
			this._survey = survey;
		}
		public SurveyResponse this[int index]
		{
			get 
			{ 
				if (index < 0 || index >= this._members.Count) throw new Exception("Invalid index value!");
				if (this._members[index] == null) this._members[index] = new SurveyResponse(this._user, (string)_UIDs[index]);
				// The link is set again on every read, including reads of already cached
				// responses.
				if (this._survey != null) ((SurveyResponse)this._members[index]).Survey = this._survey;
				return (SurveyResponse)this._members[index];
			}
		}
		public override object Current 
		{ 
			get { return this[this._position]; }
		}
	}
}
