/*
 * Top-level statements run four independent demos in order, each printing one labelled console
 * line: JSON, MIME lookups in both directions, an MVC URL and a described time.
 */
using System;
using System.Collections.Generic;
using Obmevia.Libraries.Common.Collections;
using Obmevia.Libraries.Common.Times;
using Obmevia.Libraries.Net;
using Obmevia.Libraries.Net.Mimes;
using Obmevia.Libraries.Serialization.Json;

// A JSON round trip of an object.
var order = new Order { Id = 7, Customer = "Ada", Items = new List<string> { "tea", "cake" } };
var json = JsonSerialization.ToString(order);
// Deserializing the string just produced lets the next line show whether Customer, Items and Id
// survive the round trip.
var back = JsonSerialization.FromString<Order>(json);
Console.WriteLine($"JSON:      {json}");
Console.WriteLine($"Back:      {back.Customer} ordered {string.Join(" and ", back.Items)} (#{back.Id})");

// A MIME type, and an extension back from it.
var mimes = new MimeTypeResolver();
Console.WriteLine($"MIME:      .png is {mimes.Resolve(".png")}, application/pdf is .{mimes.GetExtension("application/pdf")}");

// An MVC URL.
var parameters = new AA<string> { { "page", "2" }, { "q", "green tea" } };
// OriginalString prints the URI text exactly as it was built, not a normalized form.
Console.WriteLine($"MVC URL:   {UrlBuilder.BuildMvcUrl("http://shop.example/", "admin/Orders", "List", parameters).OriginalString}");

// A described time.
var describer = new DateTimeDescriber();
// The input is forty minutes before the local time when this line runs.
Console.WriteLine($"Described: {describer.Describe(DateTime.Now.AddMinutes(-40))}");

/// <summary>
/// Items is null unless assigned, as it is when the order is created above.
/// </summary>
public class Order
{
    public int Id { get; set; }
    public string Customer { get; set; }
    public List<string> Items { get; set; }
}
