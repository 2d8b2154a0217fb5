/*
 * Pairs a product item with an optional description and renders it for display: plain stored text
 * when the description has no dictionary ID, a star followed by getText() otherwise.
 */
using System;
using System.Collections.Generic;

namespace galrarix.Schema.Dictionary;

public class DetailsEdit
{
	public Schema.Product.Item productItem;

	public Schema.Description description;

	public DetailsEdit(Schema.Product.Item productItem)
	{
		this.productItem = productItem;
	}

	public DetailsEdit(Schema.Product.Item productItem, Schema.Description description)
	{
		this.productItem = productItem;
		this.description = description;
	}

	public DetailsEdit(Schema.Product.Item productItem, string text)
	{
		this.productItem = productItem;
		this.description = new Schema.Description(productItem, text);
	}

	public override string ToString()
	{
		// A missing description shows as "<null>" instead of failing.
		if (description == null)
		{
			return "<null>";
		}
		if (description.dictionaryID == Guid.Empty)
		{
			return description.xntext;
		}
		return "*" + description.getText();
	}
}
