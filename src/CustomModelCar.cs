using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The car room's editable car: a ModelCar whose parts' materials can be changed (the body's
/// colour and its sticker material).
/// </summary>
public class CustomModelCar : ModelCar
{
    /// <summary>
    /// One part of the model, with its material.
    /// </summary>
    public class ModelPart
    {
        public Material PartsMaterial { get; set; }
    }

    protected readonly Dictionary<PartsID, ModelPart> parts = new Dictionary<PartsID, ModelPart>();

    public ModelPart GetPart(PartsID _id)
    {
        ModelPart part;
        if (!this.parts.TryGetValue(_id, out part))
        {
            part = new ModelPart { PartsMaterial = new Material() };
            this.parts[_id] = part;
        }
        return part;
    }

    public void SetBodyColor(Color _color)
    {
        this.GetPart(PartsID.Body).PartsMaterial.color = _color;
    }
}
