using CommunityToolkit.Mvvm.Messaging.Messages;

namespace Semi.Avalonia.Demo.ViewModels;

/// <summary>Sent by a ColorItemControl when it is clicked; Value is its data context.</summary>
public class ColorPickedMessage(object value) : ValueChangedMessage<object>(value);
