XUNIT = $${NUGET_PACKAGES:-$$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe

.PHONY: deps test run

deps:
	@command -v mono >/dev/null && [ -f /usr/lib/mono/4.5/Mono.Data.Sqlite.dll ] || { \
		apt-get update && DEBIAN_FRONTEND=noninteractive apt-get install -y mono-devel libmono-sqlite4.0-cil; }

test: deps
	dotnet build -nologo -v q tests/Welririx.Billing.Tests.csproj
	mono $(XUNIT) tests/bin/Debug/net48/Welririx.Billing.Tests.dll -noshadow -parallel none

run: deps
	dotnet build -nologo -v q src/Welririx.Billing.csproj
	mono src/bin/Debug/net48/Welririx.exe Welririx.Billing.CollectionsExportSetupLookupApplet $(ARGS)
