// bhMover_MoveItem(sourceId, targetId) moves every selected option of the select sourceId to the end
// of the select targetId, keeping value, text and order. The buttons of bhMover call it.
function bhMover_MoveItem(sourceId, targetId)
{
    var source = document.getElementById(sourceId);
    var target = document.getElementById(targetId);

    // appendChild takes the option out of the source, so the index only moves on past options
    // that stay.
    for (var i = 0; i < source.options.length; )
    {
        if (source.options[i].selected)
            target.appendChild(source.options[i]);
        else
            i++;
    }
}
