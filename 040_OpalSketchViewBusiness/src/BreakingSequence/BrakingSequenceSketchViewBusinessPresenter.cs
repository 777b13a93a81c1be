using System;
using System.Collections.Generic;
using CommonDtmPresenter.Common;
using CommonDtmShared.Common;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using UIMessagesLibrary.UISpecificMessages;



namespace OpalSketchViewBusiness.BreakingSequence
{
 /// <summary>
 /// Braking sequence -- SketchViewBusinessPresenter
 /// </summary>
 public class BrakingSequenceSketchViewBusinessPresenter : SketchViewCommonBusinessPresenter
 {
  /// <summary>
  /// brh parameters list
  /// </summary>
  private List<string> brhBitParams = new List<string>() { "BRH0", "BRH1", "BRH2", "BRH3", "BRH4", "BRH5", "BRH6" };

  /// <summary>
  /// BRH parameter id and sketchviewControlId Mapping
  /// </summary>
  private Dictionary<string, string> attributeIdCtrlDictionary = null;

  /// <summary>
  /// Initialize and registers the braking sequence parameters to value changed event
  /// </summary>
  /// <param name="controlsInfo">controls Info</param>
  /// <returns>returns true/false</returns>
  public override bool Initialize(Dictionary<string, SketchviewControlInfo> controlsInfo)
  {
   // Base initialization runs first so that SketchviewControlsInfo and LinkedConfiguration are
   // available for registration.
   bool isInitialized = base.Initialize(controlsInfo);
   this.RegisterBreakingSequenceParameters();
   return isInitialized;
  }

  /// <summary>
  /// Unregister the attribute that is registered during initialize
  /// </summary>
  /// <returns>returns true/false</returns>
  public override bool ReleasePresenter()
  {
    bool isReleased = base.ReleasePresenter();
    this.UnRegisterBreakingSequenceParameters();
    return isReleased;
  }

  /// <summary>
  /// registers the brh bit parameters to value changed event
  /// </summary>
  private void RegisterBreakingSequenceParameters()
  {
   // The map is rebuilt on each initialize. It is keyed by the BRH parameter, since every value
   // attribute has the id "Value"; Add throws if two controls bind the same BRH parameter.
   this.attributeIdCtrlDictionary = new Dictionary<string, string>();
   foreach (KeyValuePair<string, SketchviewControlInfo> ctlInfo in this.SketchviewControlsInfo)
   {
    string paramMnemo = ctlInfo.Value.ParameterCode;
    // Only the BRH0..BRH6 bit parameters are tracked; other controls are left to the base
    // presenter.
    if (!string.IsNullOrEmpty(paramMnemo) && brhBitParams.Contains(paramMnemo))
    {
     this.LinkedConfiguration.GetParameter(paramMnemo);
     IAttribute valueAttribute = this.GetAttributeOfParameterFromLinkedConf(paramMnemo, "Value");
     if (valueAttribute != null)
     {
      this.attributeIdCtrlDictionary.Add(paramMnemo, ctlInfo.Key);
      valueAttribute.ValueChanged += this.ValueAttribute_ValueChanged;
      // added to suport intial load flow
      this.ValueAttribute_ValueChanged(this, valueAttribute);
     }
    }
   }
  }

  /// <summary>
  /// Unregister value changed event handler
  /// </summary>
  private void UnRegisterBreakingSequenceParameters()
  {
   foreach (KeyValuePair<string, SketchviewControlInfo> ctlInfo in this.SketchviewControlsInfo)
   {
    string paramMnemo = ctlInfo.Value.ParameterCode;
    if (!string.IsNullOrEmpty(paramMnemo) && brhBitParams.Contains(paramMnemo))
    {
     this.LinkedConfiguration.GetParameter(paramMnemo);
     IAttribute valueAttribute = this.GetAttributeOfParameterFromLinkedConf(paramMnemo, "Value");
     if (valueAttribute != null)
     {
      valueAttribute.ValueChanged -= this.ValueAttribute_ValueChanged;
     }
    }
   }
  }

  /// <summary>
  /// This handles the value changed event of the attributes that are registered in the RegisterBreakingSequenceParameters method
  /// </summary>
  /// <param name="sender">sender</param>
  /// <param name="attribute">attribute</param>
  private void ValueAttribute_ValueChanged(object sender, IAttribute attribute)
  {

   // Events from attributes not in the map are ignored.
   if (this.attributeIdCtrlDictionary != null && this.attributeIdCtrlDictionary.ContainsKey(attribute.Parent.Id))
   {
    string attributeValue = attribute.AsString();
    string ctrlId = this.attributeIdCtrlDictionary[attribute.Parent.Id];
    // The control value is notified first, then its ModifiedFs flag is updated from the same
    // string.
    this.OnNotificationLinkedDataHasChanged(ctrlId, attributeValue);
    this.UpdateModifiedFsState(ctrlId, attributeValue);
   }
  }

  /// <summary>
  /// Updates the ModifiedFs property of Control Info
  /// </summary>
  /// <param name="controlId">Control id</param>
  /// <param name="attributeValue">attribute value</param>
  private void UpdateModifiedFsState(string controlId, string attributeValue)
  {
   SketchviewControlInfo ctrlInfo = null;
   if (this.SketchviewControlsInfo.TryGetValue(controlId, out ctrlInfo) && ctrlInfo != null)
   {
    // Ordinal, case-sensitive match: only the exact text "True" sets ModifiedFs, and any other
    // value clears it.
    ctrlInfo.ModifiedFs = attributeValue.Equals(bool.TrueString);
   }
  }
 }
}
