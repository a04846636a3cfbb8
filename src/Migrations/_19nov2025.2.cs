using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Migrations.Operations.Builders;
using TextToSpeech;

#nullable disable

namespace TextToSpeech.Migrations
{
    public partial class _19nov2025 : Migration
    {
    }
}
